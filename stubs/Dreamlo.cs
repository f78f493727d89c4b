// A plain stand-in for the dreamlo leaderboard web service, not dreamlo: an HttpListener on this machine that
// answers the two URLs the game builds: <Url><code>/add/<name>/<score> keeps each name's best score, and
// <Url><code>/pipe/<n> answers the best n as lines name|score, highest first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class Dreamlo {
	public readonly string Url;
	readonly Dictionary<string, int> best = new();

	public Dreamlo() {
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		Url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/lb/";
		free.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(() => { while (true) Answer(listener.GetContext()); }) { IsBackground = true }.Start();
	}

	void Answer(HttpListenerContext context) {
		var path = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
		string body = "";
		lock (best)
			if (path.Length >= 3 && path[^3] == "add" && int.TryParse(path[^1], out int score))
				best[path[^2]] = Math.Max(score, best.GetValueOrDefault(path[^2], int.MinValue));
			else if (path.Length >= 2 && path[^2] == "pipe" && int.TryParse(path[^1], out int count))
				body = string.Join("\n", best.OrderByDescending(e => e.Value).Take(count).Select(e => e.Key + "|" + e.Value));
			else
				context.Response.StatusCode = 404;
		context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
		context.Response.Close();
	}
}
