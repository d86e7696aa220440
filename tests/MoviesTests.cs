/*
 * Drives the Movies menu, the directors of the movie cutscenes and the egg-smashing game, all in
 * scenes built in code with SceneTest's helpers. The menu tests store totalWins in PlayerPrefs,
 * let the menu run half a second, then type keys and press buttons. The cutscene tests call each
 * director's steps by name, as animation events would, through Timeline, which compares a Shown
 * snapshot taken before each step with one taken 0.4 s after it. The egg game is registered as
 * scene1 so that it can be reloaded, and its tests drag the mouse between world points. The Theory
 * runs one cutscene for each name in Cutscenes and checks which scene the director leaves to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SolreDex.FighterAnimals;
using UnityEngine;
using Xunit;

/// <summary>Jobs 26-28: the Movies menu, the movie cutscenes' directors, the egg smasher.</summary>
public class MoviesTests : SceneTest
{
	public MoviesTests()
	{
		// The menu's unlocks are static for the session: each test starts a fresh session.
		const BindingFlags S = BindingFlags.Static | BindingFlags.NonPublic;
		// Eight locked flags and the unlock-all switch are private statics, so they are reset by
		// reflection before each test.
		typeof(Movies).GetField("locked", S).SetValue(null, Enumerable.Repeat(true, 8).ToArray());
		typeof(Movies).GetField("unlockAll", S).SetValue(null, false);
		Movies.unlockedAll = false;
		// The countdown after the typed word depends on this value; the first menu test raises it
		// so that only one second remains.
		Globals.playingTimeLastSession = 0;
	}

	/// <summary>
	/// Set inside the builder lambdas of Menu, EggGame and the disco case, and read afterwards by
	/// the assertions.
	/// </summary>
	Camera cam;
	GameObject[] buttons;
	Movies menu;
	/// <summary>
	/// Makes an object with a TextMesh, whose text Shows reads back.
	/// </summary>
	static GameObject Text(string name, GameObject parent = null) => Make(name, parent, typeof(TextMesh));
	static string Shows(GameObject g) => g.GetComponent<TextMesh>().text;
	/// <summary>
	/// Deactivates the object and returns it, so it can be used inline in tuple assignments.
	/// </summary>
	static GameObject Off(GameObject g) { g.SetActive(false); return g; }

	// ---------------------------------------------------------------- 26. the Movies menu

	void Menu(int wins)
	{
		// Stored before the scene is built so the menu sees the count. With 12 wins the first two
		// movies are open; with 5 wins the second one is not.
		PlayerPrefs.SetInt("totalWins", wins);
		Host.Build(() => {
			cam = MakeCamera("GUI Camera");
			menu = Make("Movies", null, typeof(AudioSource)).AddComponent<Movies>();
			(menu.GUICamera, menu.LeftGUI, menu.RightGUI, menu.click) = (cam, Make("left"), Make("right"), new AudioClip("click", 0.1f));
			(menu.music, menu.milesText, menu.unlockText, menu.youtubeText) = (Make("music", null, typeof(AudioSource)), Text("miles"), Off(Text("unlock")), Text("youtube"));
			menu.titleText = Text("title").GetComponent<TextMesh>();
			// Six buttons named "Movie n Button", each with a "paddlock" child, then a back button
			// as the seventh. They sit 2 units apart from x = -6 to 6, so clicks and arrow moves
			// land on different buttons.
			buttons = Enumerable.Range(0, 7).Select(i => {
				var b = Make(i < 6 ? "Movie " + (i + 1) + " Button" : "backButton", null, typeof(MeshRenderer), typeof(BoxCollider));
				b.transform.position = new Vector3(i * 2 - 6, 0, 0);
				b.AddComponent<CustomButton1>().guiCamera = cam;
				if (i < 6) Make("paddlock", b);
				return b;
			}).ToArray();
			// The back button is left out of menu.buttons; the tests reach it only by clicking it.
			menu.buttons = buttons.Take(6).ToArray();
		});
		// Half a second lets the menu start and settle before any input.
		Host.Run(0.5f);
	}
	/// <summary>
	/// One letter per movie button, in order: "L" where the padlock child is active, "-" where it
	/// is hidden.
	/// </summary>
	string Padlocks() => string.Concat(menu.buttons.Select(b => Globals.GetChild(b, "paddlock").activeSelf ? "L" : "-"));
	/// <summary>
	/// One key per frame, so the menu sees each keystroke on its own.
	/// </summary>
	static void Type(string keys) { foreach (char c in keys) { Input.Type(c.ToString()); Host.Frame(); } }

	[Fact]
	public void MenuOpensTheMoviesWonOrUnlockedByTheWordAfterTheCountdown()
	{
		Menu(12);
		Assert.Equal("Total 12 wins", Shows(menu.milesText));
		Assert.Equal("--LLLL", Padlocks());
		Globals.playingTimeLastSession = 7198;
		Type("unlock");
		Host.Frame();
		// With 7198 already played, the countdown shows one second left on the first frame after
		// the word.
		Assert.Equal("Unlock 1 seconds", Shows(menu.unlockText));
		Host.Run(1f);
		Assert.Equal("------", Padlocks());
		// One step right, then one step down, ends on buttons[4], which the menu paints yellow.
		Push("Horizontal", 1f);
		Host.Run(0.4f);
		Push("Vertical", -1f);
		Assert.Equal(Color.yellow, buttons[4].GetComponent<Renderer>().material.color);
		TapButton("Jump");
		// Jump opens the highlighted movie; the fifth movie's scene is fishing.
		Assert.Equal("fishing", Host.sceneName);
	}

	[Fact]
	public void LockedMovieIsIgnoredTheWordIsTheLastSixKeysAndBackGoesToTheTitle()
	{
		Menu(5);
		// Five wins leave buttons[1] locked, so the click loads no scene.
		ClickOn(buttons[1], cam);
		Assert.Empty(Host.loadedScenes);
		// The countdown text appears only once the last six keys spell "unlock", so the leading
		// "xx" does not block it.
		Type("xxunloc");
		Assert.False(menu.unlockText.activeSelf);
		Type("k");
		Assert.True(menu.unlockText.activeSelf);
		ClickOn(buttons[6], cam);
		Assert.Equal("TitleScreen", Host.sceneName);
	}

	// ---------------------------------------------------------------- 27. the movie cutscenes

	readonly List<GameObject> seen = new List<GameObject>();
	GameObject Obj(string name, params Type[] types)
	{
		var g = Make(name, null, types);
		seen.Add(g);
		// Sources are kept silent on start, so a step's sound list holds only what the director
		// played.
		if (g.GetComponent<AudioSource>() is AudioSource a) a.playOnAwake = false;
		return g;
	}
	/// <summary>
	/// An inactive camera starts with its whole object off, not just its component disabled.
	/// </summary>
	Camera Cam(string name, bool active = true) => (active ? Obj(name, typeof(Camera)) : Off(Obj(name, typeof(Camera)))).GetComponent<Camera>();
	GameObject Anim(string name, params string[] clips)
	{
		var g = Obj(name, typeof(Animation));
		// Each clip is 10 s long, longer than any 0.4 s wait in Timeline, so a clip that has
		// started is still enabled when Shown looks.
		foreach (string c in clips) g.GetComponent<Animation>().AddState(c, 10f);
		return g;
	}
	/// <summary>The clips an Animation plays, with *speed when not 1.</summary>
	static string Playing(GameObject g) => string.Join(",", g.GetComponent<Animation>().Cast<AnimationState>()
		.Where(s => s.enabled).Select(s => s.name + (s.speed != 1f ? "*" + s.speed : "")));
	static string B(bool b) => b ? "1" : "0";

	/// <summary>What the cutscene shows: each object on (a camera when enabled too), its clips, the sounds it played,
	/// its body's gravity and collisions (".body=11"), its particles.</summary>
	Dictionary<string, string> Shown()
	{
		var s = new Dictionary<string, string>();
		foreach (GameObject g in seen)
		{
			// A camera counts as shown only if its object is active and its component enabled. For
			// objects without a Camera, `?.enabled` is null and null != false is true, so
			// activeSelf alone decides.
			s[g.name] = B(g.activeSelf && g.GetComponent<Camera>()?.enabled != false);
			if (g.GetComponent<Animation>() != null) s[g.name + ".anim"] = Playing(g);
			// The whole list of clips played so far, so a second play appends, as in "roar,roar".
			if (g.GetComponent<AudioSource>() is AudioSource a) s[g.name + ".sound"] = string.Join(",", a.played);
			// Two digits: first useGravity, then detectCollisions.
			if (g.GetComponent<Rigidbody>() is Rigidbody r) s[g.name + ".body"] = B(r.useGravity) + B(r.detectCollisions);
			if (g.GetComponent<ParticleSystem>() is ParticleSystem p) s[g.name + ".fx"] = B(p.isPlaying);
		}
		return s;
	}

	/// <summary>
	/// The cutscene's timeline: each event "Step arg: changes" calls the step by name with its typed argument,
	/// as an animation event does, lets the scene play 0.4 s and checks what changed.
	/// </summary>
	void Timeline(GameObject d, params string[] events)
	{
		foreach (string e in events)
		{
			// An event that begins with ": " names no step. GetMethod("") finds nothing, so
			// nothing is called, and the check covers what the director did on its own during the
			// wait.
			string[] part = e.Split(": "), call = part[0].Split(' ');
			var before = Shown();
			// Takes the first component on the director that declares the step, to learn the type
			// of its parameter.
			MethodInfo m = d.GetComponents<MonoBehaviour>().Select(b => b.GetType().GetMethod(call[0])).FirstOrDefault(x => x != null);
			// The argument text is converted to that parameter type with the invariant culture, so
			// "1.5" parses as a float under any locale. Without an argument, the message carries
			// null.
			if (m != null) d.SendMessage(call[0], call.Length < 2 ? null : Convert.ChangeType(call[1], m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture));
			Host.Run(0.4f);
			// Only keys whose values changed are listed, space-separated and in Shown's order. The
			// string has to match exactly, so an unexpected change also fails the step.
			if (part.Length > 1) Assert.Equal(part[1], string.Join(" ", Shown().Where(kv => before[kv.Key] != kv.Value).Select(kv => kv.Key + "=" + kv.Value)));
		}
	}

	[Fact]
	public void StalkingMovieFollowsItsTimelineMarksAMovieWatchedAndReturns()
	{
		StalkingMovie s = null;
		SteamStatsAndAchievements stats = null;
		Host.Build(() => {
			MakeCamera("Main Camera").gameObject.AddComponent<MovieScreen>();
			stats = Make("stats", null, typeof(SteamStatsAndAchievements)).GetComponent<SteamStatsAndAchievements>();
			s = Make("director").AddComponent<StalkingMovie>();
			(s.group, s.zebra, s.lion) = (Make("group", null, typeof(MoveStraight)), Anim("zebra", "running", "look_back", "standing"), Anim("lion", "running", "look_back"));
			// The group faces +x (yaw 90°) from x = 50, so its forward motion shows up in
			// position.x.
			s.group.transform.position = new Vector3(50, 0, 0);
			s.group.transform.rotation = Quaternion.Euler(0, 90, 0);
			s.zebra.transform.SetParent(s.group.transform);
			s.lion.AddComponent<MoveStraight>();
		});
		Host.Frame();
		Assert.True(stats.unlockedAMovie);
		Timeline(s.gameObject, "walking 1: zebra.anim=running", "turnBack: zebra.anim=look_back", "lionWalking 1.5: lion.anim=running*1.5", "lionBack: lion.anim=look_back");
		// Over the 1.6 s of the four steps, the group has moved 0.4 along x.
		Assert.Equal(50.4f, s.group.transform.position.x, 1);
		Timeline(s.gameObject, "walking 2: zebra.anim=running*2");
		Host.Run(1f);
		Assert.Equal("standing", Playing(s.zebra));
		// A second after walking 2, the group's mover is at speed 0 and the lion's at 4.
		Assert.Equal((0f, 4f), (s.group.GetComponent<MoveStraight>().speed, s.lion.GetComponent<MoveStraight>().speed));
		Timeline(s.gameObject, "EndScene");
		Assert.Equal("Movies", Host.sceneName);
	}

	/// <summary>
	/// One case for each director; each name selects a branch of the switch below.
	/// </summary>
	public static IEnumerable<object[]> Cutscenes =>
		"parachute 2001 elephant zoo balancing croc santa prison rhino giraffe rocket fishing disco charming screen".Split(' ').Select(m => new object[] { m });

	[Theory, MemberData(nameof(Cutscenes))]
	public void DirectorsStepsCutCamerasPlayAnimationsAndSoundsThenReturnToMovies(string movie)
	{
		var d = Obj("director", typeof(AudioSource));
		var audio = d.GetComponent<AudioSource>();
		// The message that ends the movie. null means the director must not leave at all. An empty
		// string means the case has already made it leave.
		string exit = "End";
		switch (movie)
		{
			case "parachute": {
				var p = d.AddComponent<ParachuteMovie>();
				(p.planeCamera, p.fallCamera, p.parachuteCamera, p.insidePlaneCamera) = (Cam("plane"), Cam("fall", false), Cam("chute"), Cam("inside"));
				// On start, the director turns off the chute and inside cameras; the plane camera
				// stays on and the fall camera stays off.
				Timeline(d, ": chute=0 inside=0", "FallCamera: plane=0 fall=1", "ParachuteCamera: fall=0 chute=1", "InsideCamera: chute=0 inside=1");
				break; }
			case "2001": {
				var x = d.AddComponent<Direct2001>();
				(x.mainCamera, x.camera1, x.camera2, x.backgroundCamera, x.camera3, x.camera10) = (Cam("main"), Cam("cam1"), Cam("cam2"), Cam("back"), Cam("cam3", false), Cam("cam10", false));
				// cam1 and cam2 have active objects but disabled components, so showing them has
				// to enable the Camera.
				x.camera1.enabled = x.camera2.enabled = false;
				(x.music, x.giraffe, x.eye1, x.eye2) = (Obj("music", typeof(AudioSource)), Anim("giraffe", "dancing"), Off(Obj("eye1")), Off(Obj("eye2")));
				x.music.GetComponent<AudioSource>().clip = new AudioClip("theme", 60);
				Timeline(d, "StartMusic: music.sound=theme", "ShowCamera1: main=0 cam1=1", "ShowCamera2: cam1=0 cam2=1", "ShowMainCamera: main=1 cam2=0",
					"ShowCamera3: main=0 back=0 cam3=1", "ShowCamera10: cam3=0 cam10=1", "ShowSpiralEyes: eye1=1 eye2=1", "SetGiraffeAnimation dancing: giraffe.anim=dancing");
				exit = "Exit";
				break; }
			case "elephant": {
				var e = d.AddComponent<ElephantMovie>();
				e.cameras = new[] { Cam("cam0"), Cam("cam1"), Cam("cam2") };
				(e.water, e.flame) = (Off(Obj("water", typeof(ParticleSystem))).GetComponent<ParticleSystem>(), Off(Obj("flame")));
				(e.elephant, e.elephantRoar) = (Anim("elephant", "standing", "cheering2", "spouting"), new AudioClip("roar", 2));
				// Water counts both as an object and as a particle system. StopWater halts the
				// particles, and StopWaterNoise then hides the object.
				Timeline(d, "ShowCamera 1: cam0=0 cam2=0", "StartFire: flame=1", "StartWater: water=1 water.fx=1", "SpoutPose: director.sound=roar elephant.anim=spouting",
					"StopWater: water.fx=0 elephant.anim=standing", "StopWaterNoise: water=0", "CheerPose: director.sound=roar,roar elephant.anim=cheering2", "StopFire: flame=0");
				exit = "Exit";
				break; }
			case "zoo":
				// zoo has no exit step, so exit is null and the scene name must still be empty
				// after the last frame.
				d.AddComponent<zoo>().cameras = new[] { Cam("cam0"), Cam("cam1"), Cam("cam2") };
				Timeline(d, "ToCamera 2: cam0=0 cam1=0");
				exit = null;
				break;
			case "balancing": {
				var b = d.AddComponent<Balancing>();
				(b.cameras, audio.clip, b.giraffe) = (new[] { Cam("cam0"), Cam("cam1") }, new AudioClip("trumpet", 2), Anim("giraffe", "cheering2", "running"));
				b.animals = new[] { b.giraffe, Obj("giraffe2"), Anim("elephant", "running") };
				foreach (GameObject a in b.animals) a.AddComponent<Rigidbody>();
				// On start, the director clears gravity and collisions on all three bodies.
				// TurnOnGravity brings both back on the animated ones, but giraffe2 gets
				// collisions only.
				Timeline(d, ": giraffe.body=00 giraffe2.body=00 elephant.body=00",
					"ToCamera 1: cam0=0", "GiraffeCheer: giraffe.anim=cheering2", "ElphantSound: director.sound=trumpet",
					"TurnOnGravity: giraffe.anim=running giraffe.body=11 giraffe2.body=01 elephant.anim=running elephant.body=11");
				break; }
			case "croc": {
				var s = d.AddComponent<CrocSnow>();
				(s.cams, s.croc) = (new[] { Cam("croccam"), Cam("wide") }, Anim("croc", "running", "pushing", "standing", "looking_up"));
				s.cams[0].enabled = false;
				var ball = s.rollingSnowball = Obj("ball", typeof(Rigidbody), typeof(Grow));
				ball.GetComponent<Rigidbody>().useGravity = false;
				(s.crocLaugh, s.trombone) = (new AudioClip("laugh", 1), new AudioClip("trombone", 1));
				Timeline(d, "PlayAnimation pushing: croc.anim=pushing", "RollBall: director.sound=laugh croc.anim=standing");
				// RollBall has not yet started the snowball's Grow.
				Assert.False(ball.GetComponent<Grow>().enabled);
				Timeline(d, "ToRolling: ball.body=11", "TurnOffGrav: ball.body=01", "SadTrombone: director.sound=laugh,trombone", "WalkOff: croc.anim=running",
					"ToCrocCam: croccam=1 wide=0 croc.anim=looking_up ball.body=11");
				// ToCrocCam parents the ball to the croc.
				Assert.Same(s.croc.transform, ball.transform.parent);
				break; }
			case "santa":
				d.AddComponent<Santa>().hippo = Anim("hippo", "driving", "cheering2");
				// At start the hippo's driving clip runs at speed 0. hippoTurn sets it going, and
				// hippoCheer adds cheering2 on top of it.
				Timeline(d, ": hippo.anim=driving*0", "hippoTurn: hippo.anim=driving", "hippoCheer: hippo.anim=driving,cheering2");
				exit = "Exit";
				break;
			case "prison": {
				var p = d.AddComponent<Prison>();
				(p.lion1, p.lion2, audio.clip) = (Obj("lion1"), Anim("lion2", "running", "cheering2"), new AudioClip("cheer", 2));
				Timeline(d, "LionStand: lion2.anim=running", "LionCheer: director.sound=cheer lion2.anim=cheering2", "HideLion: lion1=0");
				exit = "Exit";
				break; }
			case "rhino": {
				var r = d.AddComponent<RhinoWall>();
				(r.rhino, r.rhinoSound) = (Anim("rhino", "cheering2", "running"), new AudioClip("snort", 1));
				r.rhino.GetComponent<Animation>().AddState("standing", 0.5f);
				r.rhino.AddComponent<Rigidbody>();
				// After RhinoStanding the body has gravity but no collisions; CollisionsOn turns
				// collisions on.
				Timeline(d, "RhinoStanding: rhino.anim=standing rhino.body=10", "CollisionsOn: director.sound=snort rhino.anim=running rhino.body=11",
					"RhinoCheer: director.sound=snort,snort rhino.anim=cheering2");
				break; }
			case "giraffe":
				d.AddComponent<GiraffeContainer>().giraffe = Anim("giraffe", "standing", "running", "eating");
				Timeline(d, "Running: giraffe.anim=running", "ToAnimation eating: giraffe.anim=eating", "Stop: giraffe.anim=standing");
				exit = null;
				break;
			case "rocket": {
				var r = d.AddComponent<RocketMovie>();
				(r.hippo, r.rocket_door, r.launchSound) = (Obj("hippo"), Obj("door"), new AudioClip("launch", 3));
				Timeline(d, "Launch: director.sound=launch hippo=0 door=0");
				break; }
			case "fishing":
				d.AddComponent<Fishing>().mainCamera = Obj("Main Camera");
				Host.Frame();
				// One frame in, the director has set the pitch and volume of its own source.
				Assert.Equal((0.625f, 0.75f), (audio.pitch, audio.volume));
				exit = "EndScene";
				break;
			case "disco": {
				cam = MakeCamera("GUI Camera");
				var o = d.AddComponent<Disco>();
				(o.GUICamera, o.leftGUI, o.click, o.backButton) = (cam, Obj("left"), new AudioClip("click", 0.1f), Off(Obj("backButton", typeof(BoxCollider))));
				o.backButton.AddComponent<CustomButton1>().guiCamera = cam;
				Timeline(d, "showBackButton: backButton=1");
				ClickOn(o.backButton, cam);
				Assert.Equal(new[] { "click" }, audio.played);
				exit = "";
				break; }
			case "charming": {
				var c = d.AddComponent<Charming>();
				(c.blackFade, c.camera1, c.camera2, c.scene1, c.scene2) = (Obj("black", typeof(MeshRenderer)), Obj("cam1"), Obj("cam2"), Obj("scene1"), Obj("scene2"));
				Host.Run(10.7f);
				// By 10.7 s the black overlay's alpha is 0.7, to one decimal.
				Assert.Equal(0.7f, c.blackFade.GetComponent<Renderer>().material.color.a, 1);
				Timeline(d, ": cam1=0 cam2=1 scene1=0 scene2=1");
				// Eleven more seconds let the director return to Movies without a message.
				Host.Run(11f);
				exit = "";
				break; }
			case "screen":
				Make("Main Camera", null, typeof(Camera));
				d.AddComponent<MovieScreen>();
				Host.Frame();
				// Escape on the movie screen leaves for Movies, so no exit message is sent.
				Tap(KeyCode.Escape);
				exit = "";
				break;
		}
		// The `?.` makes both null and empty skip the send; only a named exit step is called.
		if (exit?.Length > 0) d.SendMessage(exit);
		Host.Frame();
		// The host's scene name stays empty when no scene was loaded, which is what zoo and
		// giraffe expect.
		Assert.Equal(exit == null ? "" : "Movies", Host.sceneName);
	}

	// ---------------------------------------------------------------- 28. the egg smasher

	EggSmasher game;

	void EggGame()
	{
		// The game is registered rather than built, so Escape and the replay button can load
		// scene1 by name, and each load is recorded in Host.loadedScenes.
		Host.Register("scene1", () => {
			cam = MakeCamera("Main Camera");
			cam.transform.position = new Vector3(0, 0, -20);
			cam.orthographicSize = 10;
			game = cam.gameObject.AddComponent<EggSmasher>();
			game.cam = cam;
			// The egg prefab carries eggprops for its type, and the game's launched eggs are found
			// under the name "Apple".
			game.apple = Host.Prefab(Make("egg", null, typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer), typeof(eggprops), typeof(Apple)));
			(game.clockText, game.messagebox, game.backButton) = (Text("clock", Make("left")), Text("message"), Off(Make("backButton", null, typeof(BoxCollider))));
			game.backButton.AddComponent<CustomButton1>().guiCamera = cam;
			Make("ReplayButton", null, typeof(MeshRenderer), typeof(BoxCollider)).transform.position = new Vector3(5, 5, -5);
			var f = Make("knife").AddComponent<FollowMouse>();
			(f.cam, f.scoretext) = (cam, Text("score", Make("right")));
			f.hemisphere = Host.Prefab(Make("half", null, typeof(Rigidbody), typeof(MeshRenderer)));
			// All four treat prefabs share one object with a Rigidbody and a ConstantForce.
			f.hummingbird = f.dragon = f.friedegg = f.bacon = Host.Prefab(Make("treat", null, typeof(Rigidbody), typeof(ConstantForce)));
			// All four sound slots share one AudioSource object.
			game.clickSound = game.wooshSound = f.axeSound = f.wooshSound = Make("sounds", null, typeof(AudioSource));
		});
		Host.LoadScene("scene1");
	}

	/// <summary>Mouse down at one world point, dragged to another next frame, then up.</summary>
	void Swipe(Vector3 from, Vector3 to)
	{
		// Each point is turned into a screen point and held with Click down for one frame, so the
		// drag spans two frames and the release comes on a third.
		foreach (Vector3 p in new[] { from, to }) { Input.SetMousePosition(cam.WorldToScreenPoint(p)); Input.SetButton("Click", true); Host.Frame(); }
		Input.SetButton("Click", false);
		Host.Frame();
	}

	[Fact]
	public void EggSmasherLaunchesEggsASwipeSlicesThemForPointsUntilTimeIsUp()
	{
		EggGame();
		Host.Run(1.02f);
		GameObject egg = GameObject.Find("Apple");
		Assert.Equal("Friedegg", egg.GetComponent<eggprops>().type);
		Assert.Equal(23.64f, egg.GetComponent<Rigidbody>().velocity.y, 2);
		Swipe(egg.transform.position, egg.transform.position + Vector3.up * 6);
		// A six-unit swipe upward through the egg destroys it and scores 10 for a Friedegg.
		Assert.True(egg == null);
		Assert.Equal("10", Shows(GameObject.Find("score")));
		Assert.Equal("0:58", Shows(game.clockText));
		// 62 s more, in 0.1 s steps, runs well past the clock.
		Host.Run(62f, 0.1f);
		Assert.Equal("Time up!", Shows(game.messagebox));
		ClickOn(game.backButton, cam);
		Assert.Equal("TitleScreen", Host.sceneName);
	}

	/// <summary>
	/// Bacon scores 20, Bird 100 and Dragon 500 while the mode is GAME; in END a slice scores
	/// nothing.
	/// </summary>
	[Theory, InlineData("Bacon", "GAME", "20"), InlineData("Bird", "GAME", "100"), InlineData("Dragon", "GAME", "500"), InlineData("Friedegg", "END", "0")]
	public void ASliceScoresByTheEggsTypeWhileTheGameRuns(string type, string mode, string score)
	{
		EggGame();
		Host.Frame();
		// The mode is a static, set directly after the first frame, so it overrides whatever the
		// game set when it started.
		EggSmasher.mode = mode;
		GameObject egg = GameObject.Instantiate(game.apple, new Vector3(0, 0, -10), Quaternion.identity);
		egg.name = "Apple";
		egg.GetComponent<eggprops>().type = type;
		// Kinematic, so the egg stays at the origin (z -10) while the swipe crosses it from x = -2
		// to 2.
		egg.GetComponent<Rigidbody>().isKinematic = true;
		Swipe(Vector3.left * 2, Vector3.right * 2);
		Assert.Equal(score, Shows(GameObject.Find("score")));
	}

	[Fact]
	public void EscapeRestoresGravityAndReplayNeedsPressAndReleaseOnIt()
	{
		EggGame();
		Host.Frame();
		// The egg scene sets gravity to -18, and leaving with Escape must restore -9.81 for the
		// next scene.
		Assert.Equal(-18f, Physics.gravity.y);
		Tap(KeyCode.Escape);
		Assert.Equal(("TitleScreen", -9.81f), (Host.sceneName, Physics.gravity.y));
		EggGame();
		FollowMouse.setScore(30);
		Vector3 replay = new Vector3(5, 5, -5);
		// Pressing on Replay and releasing elsewhere reloads nothing; there are still only the
		// three loads scene1, TitleScreen, scene1.
		Swipe(replay, Vector3.zero);
		Assert.Equal(3, Host.loadedScenes.Count);
		// Pressing and releasing both on Replay reloads scene1 and clears the score of 30 back to
		// 0.
		Swipe(replay, replay);
		Assert.Equal(new[] { "scene1", "TitleScreen", "scene1", "scene1" }, Host.loadedScenes);
		Assert.Equal(0, FollowMouse.getScore());
	}
}
