// The example: does the engine's part for the game's scripts on the stand-ins in stubs/: starts the dreamlo stand-in,
// builds the scenes Intro, Main and Level in code (blank placeholder art), and runs frames from typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	public static string DreamloURL;
	static readonly Texture2D Blank = new Texture2D { name = "blank" };
	/// <summary>
	/// The menu text the simulated mouse is on; Click sends it OnMouseExit before entering another.
	/// Loading a level does not clear it.
	/// </summary>
	static GameObject hover;

	/// <summary>
	/// The scene is shown after every command. A command that throws, such as a wait with no
	/// number, prints its message and the loop goes on until Quit or the end of input.
	/// </summary>
	public static void Main() {
		Start("Intro");
		Show();
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			try { Command(line); }
			catch (Exception e) { Console.WriteLine(e.Message); }
			Show();
		}
	}

	// Starts the dreamlo stand-in once and loads the level.
	public static void Start(string level) {
		// ??= builds the listener only on the first call, so later loads keep the same port and
		// scores.
		DreamloURL ??= new Dreamlo().Url;
		Application.levels = new[] { "Intro", "Main", "Level" };
		// LoadLevel only records the name. The Frame below runs the current scene, then clears it
		// and calls Build, so the new scene's scripts first run Start in the following frame.
		Application.build = Build;
		Application.LoadLevel(level);
		Engine.Frame();
	}

	public static void Run(float seconds) {
		// One frame per 60th of a second, rounded: 0.5 gives 30 frames, 0.3 gives 18. Each frame
		// adds timeScale/60 of game time, so at timeScale 0.3 a wait of 1 covers 0.3 s of game
		// time. The loop stops early once the game quits.
		for (int i = 0; i < Math.Round(seconds * 60) && !Application.quit; i++)
			Engine.Frame();
	}

	public static void Command(string line) {
		// Splits at the first space only, so "press Send Score" keeps "Send Score" as its
		// argument.
		var words = line.Split(' ', 2);
		var arg = words.Length > 1 ? words[1] : "";
		// Parsed only by the commands that take seconds, with the invariant culture so "0.5" reads
		// the same on every machine. An empty or bad number throws FormatException.
		float seconds() => float.Parse(arg, CultureInfo.InvariantCulture);
		switch (words[0]) {
			case "wait": Run(seconds()); break;
			// The button or touch stays held for every frame of the run and is then released. A
			// held touch reports phase Began in each of those frames.
			case "hold": Input.buttons.Add("Jump"); Run(seconds()); Input.buttons.Clear(); break;
			case "touch": Input.touches.Add(new Touch { phase = TouchPhase.Began }); Run(seconds()); Input.touches.Clear(); break;
			case "click": Click(arg); Run(0.3f); break;
			// Engine.Frame clears GUI.click at the end of the first frame, so the named button is
			// pressed in that frame only; the rest of the 0.3 s lets the result play out.
			case "press": GUI.click = arg; Run(0.3f); break;
			// Frame empties inputString after one frame, so the typed text reaches OnGUI once.
			case "type": Input.inputString = arg; Engine.Frame(); break;
			// Enum.Parse throws on a name that KeyCode lacks; only Return and Backspace exist.
			case "key": Input.keys.Add(Enum.Parse<KeyCode>(arg)); Engine.Frame(); Input.keys.Clear(); break;
			default: Console.WriteLine("unknown command"); break;
		}
	}

	// The mouse moves onto the live menu text named so and presses it.
	static void Click(string name) {
		// Only live objects count, so a button on a hidden panel is not found. The first match in
		// creation order wins.
		var target = GameObject.all.FirstOrDefault(o => o.live && o.name == name && o.GetComponent<Menu_Text>() != null);
		if (target == null) {
			Console.WriteLine("no menu text " + name);
			return;
		}
		// Enter and exit are sent only when the mouse changes target; a second click on the same
		// text sends just OnMouseDown.
		if (hover != target) {
			hover?.SendMessage("OnMouseExit");
			target.SendMessage("OnMouseEnter");
			hover = target;
		}
		target.SendMessage("OnMouseDown");
	}

	static void Show() {
		// Live bodies and auto-destructors with their x and y come first, then the GUI lines of
		// the last frame's OnGUI, then each live GUIText.
		foreach (var o in GameObject.all.Where(o => o.live && (o.GetComponent<Rigidbody2D>() != null || o.GetComponent<AutoDestructor>() != null)))
			Console.WriteLine(o.name + " " + o.transform.position);
		foreach (var line in GUI.lines)
			Console.WriteLine("gui " + line);
		foreach (var o in GameObject.all.Where(o => o.live && o.GetComponent<GUIText>() != null))
			Console.WriteLine("text " + o.GetComponent<GUIText>().text);
	}

	/// <summary>
	/// Called by Engine.Frame after it has emptied the scene. Every level gets a camera, Intro adds
	/// the fade, and Main and Level get their menus.
	/// </summary>
	static void Build(string level) {
		var camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<Cam_Mobile>();
		if (level == "Intro")
			camera.AddComponent<CamFade>().HitTexture = Blank;
		if (level == "Main")
			Menu(new[] { "Play", "Leaderboards", "Quit" }, new[] { "Scores", "Back" }, new[] { "ShowScores", "Back_LB" }, new string[0]);
		if (level == "Level")
			Level();
	}

	// The panels MainGUI (shown where it has buttons), LeaderBoards, Scores and LeaderBoardsIGM, a menu text a button.
	static Transform Menu(params string[][] buttons) {
		string[] names = { "MainGUI", "LeaderBoards", "Scores", "LeaderBoardsIGM" };
		// Panels pair with the button arrays by index. Only MainGUI may start shown, and only if
		// it has buttons, so in Level all four panels start hidden.
		var panels = names.Select((name, i) => new GameObject(name) { active = i == 0 && buttons[0].Length > 0 }.transform).ToArray();
		var texts = new List<Menu_Text>();
		for (int i = 0; i < panels.Length; i++)
			foreach (var name in buttons[i]) {
				var button = new GameObject(name);
				// A child of its panel, so hiding the panel makes the button not live.
				button.transform.parent = panels[i];
				button.AddComponent<GUIText>().text = name;
				button.AddComponent<AudioSource>();
				texts.Add(button.AddComponent(new Menu_Text {
					Button = name, MainGUI = panels[0], LeaderBoards = panels[1], Scores = panels[2], LeaderBoardsIGM = panels[3], PlayLVL = "Level",
					MainMenuLVL = "Main", DreamloWebServiceURL = DreamloURL, MouseOverSound = Clip("over"), MouseClick = Clip("click")
				}));
			}
		// A second pass is needed because a text links to texts made after it. First throws unless
		// some panel holds ShowScores; both callers give one. Main has no SubmitScore or UserName,
		// so SendText stays null and each text is its own UserNameOBJ.
		var showScores = texts.First(t => t.Button == "ShowScores");
		var submitScore = texts.FirstOrDefault(t => t.Button == "SubmitScore");
		var userName = texts.FirstOrDefault(t => t.Button == "UserName");
		foreach (var text in texts) {
			text.ScoreText = showScores.guiText;
			text.SendText = submitScore?.guiText;
			text.SendScoreOBJ = submitScore;
			text.UserNameOBJ = userName ?? text;
		}
		// Level hands this LeaderBoardsIGM panel to the Player.
		return panels[3];
	}

	static void Level() {
		var menu = Menu(new string[0], new string[0], new[] { "ShowScores", "Back_LBIGM" }, new[] { "UserName", "SubmitScore", "Scores", "Menu", "Restart" });
		new GameObject("Leaderboard").AddComponent(new Leaderboard { DreamloWebServiceURL = DreamloURL });
		var explosion = new GameObject("Explosion") { active = false };
		explosion.AddComponent<AudioSource>();
		explosion.AddComponent(new AutoDestructor { timeToDestroy = 1, playSound = true, sound = Clip("explosion") });
		// The plane's start point; the tests compare its position against these numbers.
		var plane = Box("Plane", "Player", -5.14446f, 0.2153626f, 1, 0.5f);
		plane.AddComponent(new Rigidbody2D { gravityScale = 0.5f });
		plane.AddComponent(new Player { Force = 8, MobileForce = 8, HitTexture = Blank, Explosion = explosion.transform, Leaderboard = menu });
		// Ground and Sky are 40 wide and span y -5.5 to -4.5 and 4.5 to 5.5.
		Box("Ground", "Destroyer", 0, -5, 40, 1);
		Box("Sky", "Destroyer", 0, 5, 40, 1);
		var bird = Prefab(Box("Bird", "Bird", 0, 0, 0.8f, 0.5f));
		// A second trigger box on the bird, 0.3 wide and 10 tall, centred 1.5 to the right of the
		// bird.
		bird.AddComponent(new Collider2D { isTrigger = true, offset = new Vector2(1.5f, 0), size = new Vector2(0.3f, 10) });
		bird.AddComponent(new BirdAI { force = new Vector2(-2, 0) });
		bird.AddComponent(new AutoDestructor { timeToDestroy = 10, destroy = true });
		var cloud = Prefab(Box("Cloud", "Cloud", 0, 0, 2, 1, true));
		cloud.AddComponent(new CloudAI { Force = new Vector2(-1, 0) });
		// Select is lazy; each crate is built once, when ToArray runs in the Spawn initializer
		// below.
		var crates = new[] { "HalfSpeed", "FreeTurn" }.Select(effect => {
			var crate = Prefab(Box(effect, "Untagged", 0, 0, 0.6f, 0.6f, true));
			crate.AddComponent<AudioSource>();
			crate.AddComponent(new CrateAI { Effect = effect, Force = new Vector2(-1.5f, 0), Powerup = Clip("powerup"), EffectTime = 3 });
			return crate.transform;
		});
		new GameObject("Spawn").AddComponent(new Spawn {
			BirdSpawnRate = 4, CloudSpawnRate = 9, CrateSpawnRate = 7, BirdSpawns = Points(-3, -1, 1, 3), CloudSpawns = Points(-2, 2),
			CrateSpawns = Points(-2, 0, 2), BirdInstant = bird.transform, CloudsInstant = new[] { cloud.transform }, Crates = crates.ToArray()
		});
		// The one cloud serves as both Cloud and CloudTwo.
		new GameObject("Pool").AddComponent(new Pool { Bird = bird, Cloud = cloud, CloudTwo = cloud, AmountBirds = 5, AmountCloud = 2 });
	}

	// A hidden original, with a body that no gravity pulls.
	static GameObject Prefab(GameObject original) {
		// Not live, so the original runs no scripts, takes no physics and is skipped by tag
		// searches; Instantiate's copies start active.
		original.active = false;
		original.AddComponent(new Rigidbody2D { gravityScale = 0 });
		return original;
	}

	static GameObject Box(string name, string tag, float x, float y, float width, float height, bool trigger = false) {
		var o = new GameObject(name) { tag = tag };
		o.transform.position = new Vector3(x, y, 0);
		// A box centred on the position, width by height.
		o.AddComponent(new Collider2D { size = new Vector2(width, height), isTrigger = trigger });
		return o;
	}

	// Spawn points at the right edge, at these heights.
	static Transform[] Points(params float[] heights) {
		return heights.Select(y => { var point = new GameObject("Point").transform; point.position = new Vector3(12, y, 0); return point; }).ToArray();
	}

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }
}
