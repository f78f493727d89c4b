using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads a scene of the example and plays it with the example's commands.
public class GameTests {
	/// <summary>
	/// Looked up by name on each use, so after a Restart or reload it gives the new scene's plane.
	/// </summary>
	static Player Player => Get<Player>("Plane");
	/// <summary>
	/// Find also sees hidden objects such as panels and prefabs; since a load clears the scene
	/// first, it gives the current scene's object.
	/// </summary>
	static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
	/// <summary>
	/// Only live objects count, so hidden prefabs are left out and only copies are counted.
	/// </summary>
	static GameObject[] Live<T>() where T : Component => GameObject.all.Where(o => o.live && o.GetComponent<T>() != null).ToArray();
	/// <summary>
	/// The copy is live at that point even though the prefab is hidden.
	/// </summary>
	static void Put(string prefab, Vector3 at) => UnityEngine.Object.Instantiate(GameObject.Find(prefab).transform, at, new Quaternion());
	/// <summary>
	/// A blocking GET of the best 50 scores, one name|score line each.
	/// </summary>
	static string Dreamlo => new WWW(DreamloURL + "/pipe/50").text;

	/// <summary>
	/// HalfSpeed can leave timeScale low and the Quit button leaves quit set, so both are reset
	/// first. Start builds the scene at the end of its frame; the extra frame runs the scripts'
	/// Start.
	/// </summary>
	static void Load(string level) {
		Time.timeScale = 1;
		Application.quit = false;
		Start(level);
		Engine.Frame();
	}

	// The plane falls to the ground with no turn, and its menus show 2 s later.
	static void Crash() {
		Load("Level");
		Command("wait 3.5");
	}

	static void Play(params string[] commands) {
		foreach (var line in commands) Command(line);
	}

	static void Shown(string panel) {
		// The named panel is live and the other three are not.
		foreach (var p in new[] { "MainGUI", "LeaderBoards", "Scores", "LeaderBoardsIGM" }) Assert.Equal(p == panel, GameObject.Find(p).live);
	}

	[Fact]
	public void IntroFadesInThenLoadsMain() {
		Load("Intro");
		// Expects the stub screen's ratio, 960 by 600, which is 1.6.
		Assert.Equal(960f / 600, Get<Camera>("Camera").aspect);
		Command("wait 5.5");
		Assert.InRange(Get<CamFade>("Camera").ActualHitAlpha, 0.1f, 1);
		Command("wait 1.5");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void MainMenuSwitchesPanelsPlaysAndQuits() {
		Load("Main");
		Shown("MainGUI");
		Command("click Leaderboards");
		Shown("LeaderBoards");
		Command("click Scores");
		Shown("Scores");
		Command("click Back_LB");
		Shown("LeaderBoards");
		Command("click Back");
		Shown("MainGUI");
		Command("click Quit");
		Assert.True(Application.quit);
		// Run stops while quit is set, so it is cleared before the next click can run frames.
		Application.quit = false;
		Command("click Play");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void InGameMenuSwitchesPanelsRestartsAndLeaves() {
		Crash();
		Shown("LeaderBoardsIGM");
		Command("click Scores");
		Shown("Scores");
		Command("click Back_LBIGM");
		Shown("LeaderBoardsIGM");
		Command("click Restart");
		// Restart loads a fresh level, and Player finds the new plane there.
		Assert.False(Player.Died);
		Crash();
		Command("click Menu");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void NameEntryTypesErasesEndsAndStopsAt15() {
		Crash();
		var name = Get<Menu_Text>("UserName");
		// The test expects "NameBo": A is typed and erased, Bo is added, Return ends the entry,
		// and the later z is ignored.
		Play("click UserName", "type A", "key Backspace", "type Bo", "key Return", "type z");
		Assert.Equal("NameBo", name.PlayerName);
		Command("click UserName");
		// Twelve x's on the 6 letters of "NameBo" would make 18; the check expects the cut at 15,
		// so only 9 x's are kept.
		for (int i = 0; i < 12; i++) Command("type x");
		Assert.Equal("NameBoxxxxxxxxx", name.PlayerName);
	}

	[Fact]
	public void SubmitScoreSendsTheTypedNameAndScore() {
		Crash();
		// The score is set directly instead of being earned in flight.
		Player.CurScore = 7;
		Play("click UserName", "type Sub", "click SubmitScore");
		Assert.Equal("Sent", Get<GUIText>("SubmitScore").text);
		Assert.Contains("NameSub|7", Dreamlo);
	}

	[Fact]
	public void ShowScoresShowsDreamlosList() {
		// Written before Main loads; the test expects this score at the head of the list.
		new WWW(DreamloURL + "/add/Top/999");
		Load("Main");
		Play("click Leaderboards", "click Scores");
		Assert.StartsWith("Top|999\n", Get<GUIText>("ShowScores").text);
	}

	[Fact]
	public void JumpOrTouchLiftsThePlaneWhichFallsWithout() {
		Load("Level");
		// Jump is held for 30 frames.
		Command("hold 0.5");
		Assert.True(Player.transform.position.y > 0.3f);
		Load("Level");
		var plane = Player.transform;
		Command("touch 0.5");
		Assert.True(plane.position.y > 0.3f);
		Command("wait 1");
		Assert.True(plane.position.y < 0);
		// Exact comparison holds because nothing pushes the plane sideways: velocity.x stays 0, so
		// x never changes.
		Assert.Equal(-5.14446f, plane.position.x);
		// GUI.lines holds what OnGUI drew in the last frame.
		Assert.Equal(new[] { "Score : 0", "Extra Turns : 0" }, GUI.lines.Take(2));
	}

	[Fact]
	public void CrashSpendsATurnOrDies() {
		Load("Level");
		var plane = Player.transform;
		Player.Turns = 1;
		// At y -4.5 the plane's box, 0.5 high, overlaps the Ground box, which spans -5.5 to -4.5,
		// so the next frame reports a collision.
		plane.position = new Vector3(-5.14446f, -4.5f, 0);
		Engine.Frame();
		Assert.Equal((0, 0.2153626f), (Player.Turns, plane.position.y));
		Put("Bird", plane.position);
		Engine.Frame();
		Assert.True(Player.Died && GameObject.Find("Explosion").live);
		Assert.Equal(Player.DeathPos, GameObject.Find("Explosion").transform.position);
	}

	[Fact]
	public void PassingABirdScores() {
		Load("Level");
		// The bird's 10 tall strip starts at x -4.0 and spans y -2.8 to 7.2, so it can reach the
		// plane near y 0.2 while the bird's own box at y 2.2 stays clear.
		Put("Bird", new Vector3(-5.5f, 2.2f, 0));
		Command("wait 1");
		Assert.Equal(1, Player.CurScore);
	}

	[Fact]
	public void ACloudFogsTheScreenAndClears() {
		Load("Level");
		Put("Cloud", Player.transform.position);
		Command("wait 3");
		Assert.True(Player.ActualHitAlpha > 1);
		Command("wait 1");
		Assert.True(Player.ActualHitAlpha < 1);
		Put("Cloud", Player.transform.position);
		// Run on a task with a 5 s limit, so a wait that never ends fails the test and does not
		// block it.
		Assert.True(System.Threading.Tasks.Task.Run(() => Command("wait 2")).Wait(5000));
		Assert.True(Player.ActualHitAlpha > 1);
	}

	[Fact]
	public void CratesGiveATurnOrSlowTimeForAWhile() {
		Load("Level");
		var plane = Player.transform;
		Put("FreeTurn", plane.position);
		Command("wait 0.1");
		Assert.Equal(1, Player.Turns);
		Put("HalfSpeed", plane.position);
		// At timeScale 0.3 a frame adds 0.005 s of game time, so 540 frames give 2.7 s, short of
		// EffectTime 3. The next 90 frames add 0.45 s and pass it.
		Command("wait 9");
		Assert.Equal(0.3f, Time.timeScale);
		Command("wait 1.5");
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain(Engine.routines, r => r.name == "HalfSpeed");
	}

	[Fact]
	public void SpawnPutsThingsAtTheirPointsAndAddsBirdsFrom10() {
		Load("Level");
		// Set before any spawn, so the spawner sees a score of 10 from its first round.
		Player.CurScore = 10;
		Command("wait 5.5");
		Assert.Equal(7, Live<BirdAI>().Length);
		Assert.All(Live<BirdAI>(), b => Assert.Contains(b.transform.position.y, new[] { -3f, -1f, 1f, 3f }));
		Assert.Equal(2f, Math.Abs(Live<CloudAI>().Single().transform.position.y));
		Command("wait 4.6");
		Assert.Contains(Live<CrateAI>().Single().transform.position.y, new[] { -2f, 0f, 2f });
	}

	[Fact]
	public void AutoDestructorDestroysOrMovesAwayWithItsSound() {
		var log = new StringWriter();
		// Catches console output, where the stub's PlayOneShot writes "Sound" and the clip name.
		Console.SetOut(log);
		Load("Level");
		Command("wait 0.1");
		var bird = Live<BirdAI>().Single();
		Command("wait 3");
		Assert.Equal(-50, GameObject.Find("Explosion").transform.position.x);
		Assert.Contains("Sound explosion", log.ToString());
		Command("wait 7");
		// The end of a frame takes destroyed objects out of GameObject.all.
		Assert.DoesNotContain(bird, GameObject.all);
	}

	[Fact]
	public void LeaderboardAfterACrashSendsAndShowsScores() {
		Crash();
		Player.CurScore = 3;
		// The whole text after "press " names the button, spaces included.
		Play("type Lee", "press Send Score");
		Assert.Contains("[Sent] disabled", GUI.lines);
		Assert.Contains("NameLee|3", Dreamlo);
		Command("press Scores");
		Assert.Contains(GUI.lines, line => line.Contains("NameLee|3"));
		Command("press Back");
		Assert.Contains("[Scores]", GUI.lines);
	}
}
