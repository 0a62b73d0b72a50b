// The host's part: what the engine does to start the game, on the stand-in in stubs/. It builds the
// two scenes from blank placeholder objects (names, tags, boxes and named clips; no art), runs
// frames at 60 a second, takes one typed command a line and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's host part. Main registers the scenes, builds the splash and then hands each
/// console line to Command; the tests call Setup, Command, Tap and Frames directly. Time only moves
/// in fixed steps of FrameTime, so a run with the same input always gives the same frames.
/// </summary>
public static class Host
{
	/// <summary>
	/// Frames rounds a duration to whole steps of this: 0.2 s is 12 frames and 1 s is 60.
	/// </summary>
	const float FrameTime = 1 / 60f;
	/// <summary>
	/// Printed at start and whenever a line is not understood. Keep it matching the cases in
	/// Command and the keys of buttons.
	/// </summary>
	const string Commands = "commands: left, right, wait S, play, select, classic, practice, help, mute, tweet, a, esc";

	/// <summary>
	/// One-word commands that press a GameGUI button. If no active Canvas with a GameGUI exists, as
	/// on the splash, the lookup falls through and the command list is printed instead.
	/// </summary>
	static readonly Dictionary<string, Action<GameGUI>> buttons = new Dictionary<string, Action<GameGUI>>
	{
		["play"] = gui => gui.PlayButton(),
		["select"] = gui => gui.SelectionButton(),
		["classic"] = gui => gui.ClassicButton(),
		["practice"] = gui => gui.PracticeButton(),
		["help"] = gui => gui.HelpButton(),
		["mute"] = gui => gui.PauseMusic(),
		["tweet"] = gui => gui.TweetIt(),
	};

	/// <summary>
	/// Stops when esc sets Engine.quit through Application.Quit, or when input ends and ReadLine
	/// gives null.
	/// </summary>
	public static void Main()
	{
		Setup();
		// Setup must run first, because Start builds scenes[0] at once.
		Engine.Start(0);
		Console.WriteLine(Commands);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) Command(line);
	}

	/// <summary>
	/// A portrait screen of 1080×1920: Tap's positions and the camera's screen-to-world mapping
	/// depend on these numbers. Clearing before adding keeps build index 0 for the splash and 1 for
	/// the main scene, however many times Setup runs.
	/// </summary>
	public static void Setup()
	{
		Screen.width = 1080;
		Screen.height = 1920;
		// A path relative to the working directory, so a stored high score carries over to later
		// runs started from the same folder. The tests replace it after calling Setup.
		PlayerPrefs.path = "playerprefs.txt";
		Engine.scenes.Clear();
		Engine.scenes.Add(SplashScene);
		Engine.scenes.Add(MainScene);
	}

	public static void Command(string line)
	{
		// Dropping empty entries lets extra spaces pass, e.g. "  wait   1 ". A blank line gives no
		// words and returns at once, with no frames and no output.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Find sees only active objects, so gui is null while the splash is showing.
		var gui = GameObject.Find("Canvas")?.GetComponent<GameGUI>();
		string command = words.FirstOrDefault();
		if (command == null) return;
		// Taps, buttons and keys take no argument; "left 2" falls through to the usage line.
		bool single = words.Length == 1;
		// The default wait: after a tap, key or button, 12 more frames run before the view is
		// printed. A tap therefore costs 13 frames in all, since Tap itself runs one.
		float seconds = 0.2f;
		// Cases in order: a tap on a screen half, a button (only with a GUI), key A or Escape, or
		// "wait S" with S a non-negative invariant-culture number such as 0.5. Anything else,
		// including a bad or negative wait, prints the commands and returns.
		if (single && (command == "left" || command == "right")) Tap(command == "right");
		else if (single && buttons.TryGetValue(command, out var press) && gui != null) press(gui);
		else if (single && (command == "a" || command == "esc")) Key(command == "a" ? KeyCode.A : KeyCode.Escape);
		else if (!(command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0))
		{
			// Returning here means no time passes and no view is printed for input that is not
			// understood.
			Console.WriteLine(Commands);
			return;
		}
		// Every accepted command ends by running its frames and printing the screen, so the
		// printed view reflects the state after the wait.
		Frames(seconds);
		Console.WriteLine(View());
	}

	/// <summary>A tap on one half of the screen: the mouse down for one frame, then up.</summary>
	public static void Tap(bool right)
	{
		// The middle height of the left or right quarter: 270 or 810 across, 960 up on the
		// 1080×1920 screen.
		var position = new Vector3(Screen.width * (right ? 0.75f : 0.25f), Screen.height / 2f, 0);
		// Input reports the mouse as down only on a frame where it is held and was not held
		// before, so the release below is what lets the next tap count again.
		Input.Feed(true, position);
		Engine.Frame(FrameTime);
		Input.Feed(false, position);
	}

	static void Key(KeyCode key)
	{
		// The key is held for exactly one frame with the mouse up; GetKeyDown is true only on that
		// frame, because pressed keeps only keys that were not held before.
		Input.Feed(false, Input.mousePosition, key);
		Engine.Frame(FrameTime);
		Input.Feed(false, Input.mousePosition);
	}

	public static void Frames(float seconds)
	{
		// Rounds to whole frames, e.g. 0.2 / (1/60) = 12.000001 → 12. A wait of 0 runs no frames,
		// and a quit stops the loop early.
		for (int i = 0; i < Math.Round(seconds / FrameTime) && !Engine.quit; i++) Engine.Frame(FrameTime);
	}

	static string View()
	{
		// The splash only reports the logo's alpha, e.g. "fade alpha 0.50" one second in.
		if (Engine.scene == 0)
			return "scene 0 (splash): fade alpha " + GameObject.Find("Logo").GetComponent<Image>().color.a.ToString("0.00");

		var gm = Singleton<GameManager>.Instance;
		var gui = GameObject.Find("Canvas").GetComponent<GameGUI>();
		var player = gm.Player;
		// The meter and level parts appear only while their objects are active; white or red comes
		// from the meter image's green.
		var meter = gui.meter.gameObject.activeInHierarchy
			? $" | meter {gui.meter.localScale.x:0.00} {(gui.meter.GetComponent<Image>().color.g > 0.5f ? "white" : "red")}" : "";
		var level = gui.currentLevelText.gameObject.activeInHierarchy ? $" | {gui.currentLevelText.text}{gui.currentLevelNumber.text}" : "";
		var animator = player.GetComponent<Animator>();
		// Each branch is written as its side and height, e.g. "L-3.0" for one on the left one step
		// above the player.
		var branches = GameObject.FindGameObjectsWithTag("Branch").Select(b => (b.transform.position.x < 0 ? "L" : "R") + b.transform.position.y.ToString("0.0"));
		// The implicit bool of Object keeps only names that Find resolves to a live active object.
		var blasts = new[] { "Center Blast", "Left Blast", "Right Blast" }.Where(n => GameObject.Find(n));
		var swoosh = gm.swooshAnimController.played;
		var clouds = GameObject.FindGameObjectsWithTag("Cloud").Select(c => c.transform.position);
		var block = GameObject.Find("Workout Block").transform;
		// Two lines of text: the state, scores, meter and player first, then branches, help,
		// music, blasts and the background objects. Every name here must match one that MainScene
		// creates.
		string view = $"scene 1: {gm.gameState} {gm.gameMode}{(gm.gameOver ? " (game over)" : "")}"
			+ Shown(gui.currentScoreText, "score") + level + Shown(gui.highScoreText, "high score") + Shown(gui.gameScoreText, "round score") + meter
			+ $" | {gm.characterType}{(gm.canPlay ? "" : " (locked)")} on the {(player.position.x < 0 ? "left" : "right")}{(animator.played == "" ? "" : ", anim" + animator.played)}"
			+ (player.GetChild(0).gameObject.activeSelf ? ", tombstone" : "")
			+ $"\n  branches [{string.Join(" ", branches)}] | helper sprite {(gm.helperSpriteTransform ? gm.helperSpriteTransform.position.ToString() : "none")}"
			+ $" | help {(gm.help ? "on" : "off")}, music {(gui.bgAudioSource.isPlaying ? "on" : "off")} | blasts [{string.Join(", ", blasts)}]"
			+ (swoosh != "" ? " | swoosh" + swoosh : "")
			+ $" | clouds {string.Join(" ", clouds)}, bird {GameObject.Find("Bird").transform.position}, hover {GameObject.Find("Hover").transform.position}"
			+ $", workout {block.position} at {block.eulerAngles.z:0}°";
		// Cleared after the string is built, so each view lists only the animation states started
		// since the view before it.
		animator.played = gm.swooshAnimController.played = "";
		return view;
	}

	/// <summary>
	/// A label whose object is inactive is left out of the view entirely.
	/// </summary>
	static string Shown(Text text, string label) => text.gameObject.activeInHierarchy ? $" | {label} {text.text}" : "";

	static void SplashScene()
	{
		var splash = new GameObject("Splash").AddComponent<Splash>();
		// The fader images start with the white colour of Image; the splash is then judged only by
		// the logo's alpha.
		splash.faders = new[] { new GameObject("Logo").AddComponent<Image>(), new GameObject("Mascot").AddComponent<Image>() };
	}

	// Heights with a camera of size 10: the pillar stands on y -8, the player on -6.6, and branches
	// spawn at 11 and step 2.8 down to -3.0 (one step above the player), -5.8 (the player's) and -8.6
	// (past yLimit, -8.5).
	static void MainScene()
	{
		var camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 0, -10);
		// An orthographic size of 10 gives a half-height of 10 and a half-width of 10 × 1080 /
		// 1920 = 5.625 for screen-to-world taps.
		camera.AddComponent<Camera>().orthographicSize = 10;
		var wallpaper = new GameObject("Background Wallpaper");
		wallpaper.SetActive(false);

		// View and the tests reach GameGUI by this object name.
		var canvas = new GameObject("Canvas").transform;
		var gui = canvas.gameObject.AddComponent<GameGUI>();
		gui.panel1 = Rect("Panel", canvas);
		gui.meter = Rect("Meter", canvas);
		gui.meter.gameObject.AddComponent<Image>();
		gui.meterBG = Rect("Meter Background", canvas);
		gui.levelMeter = Rect("Level Meter", canvas);
		gui.pressedClassicButtonRT = Rect("Classic Pressed", gui.panel1);
		gui.pressedPracticeButtonRT = Rect("Practice Pressed", gui.panel1);
		// The practice highlight starts hidden and the classic one shown, matching the classic
		// mode the menu opens in.
		gui.pressedPracticeButtonRT.gameObject.SetActive(false);
		gui.flyingLeftGUI = new[] { Rect("Buttons", gui.panel1) };
		gui.flyingRightGUI = new[] { Rect("Title", gui.panel1) };
		gui.helpON = new Sprite { name = "help on" };
		gui.helpOFF = new Sprite { name = "help off" };
		gui.muteOn = new Sprite { name = "mute on" };
		gui.muteOff = new Sprite { name = "mute off" };
		gui.currentScoreText = Label("Score", canvas);
		gui.currentLevelText = Label("Level", canvas);
		// A child of the level label, so hiding the label hides the number with it.
		gui.currentLevelNumber = Label("Level Number", gui.currentLevelText.transform);
		gui.highScoreText = Label("High Score", gui.panel1);
		gui.gameScoreText = Label("Round Score", gui.panel1);
		gui.bgAudioSource = Sound("Music", canvas, "music");
		// Started while building so that "mute" has music to pause; it prints "sound: music".
		gui.bgAudioSource.Play();
		gui.playAudioSource = Sound("Play Button", gui.panel1, "play");
		gui.chacSelectionAudioSource = Sound("Selection Button", gui.panel1, "swish");
		gui.twitterAudioSource = Sound("Tweet Button", gui.panel1, "tweet click");
		gui.muteAudioSource = Sound("Mute Button", gui.panel1, "mute click");
		// The icons start as mute off and help on; the tests compare against these exact sprite
		// objects after each toggle.
		gui.muteAudioSource.gameObject.AddComponent<Image>().sprite = gui.muteOff;
		gui.gameModeAudioSource = Sound("Mode Button", gui.panel1, "mode click");
		gui.helperAudioSource = Sound("Help Button", gui.panel1, "help click");
		gui.helperAudioSource.gameObject.AddComponent<Image>().sprite = gui.helpON;
		gui.playAudioClip = Clip("play");
		gui.rejectAudioClip = Clip("reject");

		// Built inactive so every Repository field is filled before its Awake and OnEnable run. On
		// an active object, AddComponent sends those at once.
		var starter = new GameObject("GameStarter");
		starter.SetActive(false);
		var repo = starter.AddComponent<Repository>();
		repo.mainCamera = camera.transform;
		repo.BackgroundWallpaper = wallpaper.transform;
		// Both character arrays and the two sound arrays below list axe first and punch second.
		repo.players = new[] { Player("Axe Dude"), Player("Punch Dude") };
		repo.branches = new[] { Branch("Branch 1"), Branch("Branch 2"), Branch("Branch 3") };
		// Prefabs are never updated, collided or found; the scripts use Instantiate to make live
		// copies.
		repo.pillarBlock = Engine.Prefab("Pillar Block").transform;
		// A child of the block prefab, so each copy carries a top 1.95 up, the spacing the tests
		// expect between blocks.
		new GameObject("Block Top") { transform = { parent = repo.pillarBlock, localPosition = new Vector3(0, 1.95f, 0) } };
		var blast = Engine.Prefab("Blast");
		// The blast state ends after 0.5 s and then sends DisableIt to the blast's scripts.
		blast.AddComponent<Animator>().clips["BlastAnimState"] = (0.5f, "DisableIt");
		blast.AddComponent<Blast>();
		repo.BlastObject = blast.transform;
		var swoosh = Engine.Prefab("Swoosh");
		swoosh.AddComponent<Animator>().clips["SwooshAnim"] = (0.3f, null);
		repo.swoosh = swoosh.transform;
		repo.grass = Engine.Prefab("Grass").transform;
		repo.lockIcon = Engine.Prefab("Lock Icon").transform;
		repo.helperSprite = Engine.Prefab("Helper Sprite").transform;
		var helper = Engine.Prefab("Helper Collider");
		helper.AddComponent<HelperScript>();
		// The helper box is 1 wide and 3 tall, so it reaches well above and below its centre.
		helper.GetComponent<BoxCollider2D>().size = new Vector2(1, 3);
		repo.helperCollider = helper.transform;
		repo.chopAudioClips = new[] { Clip("axe chop"), Clip("punch chop") };
		repo.deathAudioClips = new[] { Clip("axe death"), Clip("punch death") };
		repo.hitAudioClip = Clip("hit");
		repo.unlockAudioClip = Clip("unlock");

		// Boxes 1.5×1 on each side at y -3, the height one step above the player. A branch there
		// overlaps one (0.3 + 0.5 > 0), while one a full 2.8 step away does not.
		Box("LeftCritical", new Vector3(-3.5f, -3f, 0), new Vector2(1.5f, 1)).tag = "LeftCritical";
		Box("RightCritical", new Vector3(3.5f, -3f, 0), new Vector2(1.5f, 1)).tag = "RightCritical";
		// Two clouds and a bird drifting with Birds. Only the clouds are tagged Cloud, so a tag
		// search finds exactly two. Their fields are set after AddComponent has already sent
		// Awake, but before Start runs in the first frame.
		foreach (var name in new[] { "Cloud", "Cloud", "Bird" })
		{
			var drifter = new GameObject(name) { tag = name == "Cloud" ? "Cloud" : "Untagged" }.AddComponent<Birds>();
			drifter.offsetXmin = drifter.offsetXMax = 1;
			drifter.yMin = name == "Cloud" ? 4 : 1;
			drifter.yMax = 9;
		}
		// Starts at height 5 with a bob of 0.5; the Hover test expects heights from 5 to 5.5.
		var hover = new GameObject("Hover") { transform = { position = new Vector3(-3, 5, 0) } }.AddComponent<Hover>();
		hover.movementDistance = 0.5f;
		hover.floatSpeed = 0.5f;
		var workout = new GameObject("Workout Block") { transform = { position = new Vector3(-5, 8, 0) } }.AddComponent<Workout>();
		workout.rotAmount = 36;
		workout.rotSpeed = 10;

		// Activating the starter sends Awake and OnEnable to its scripts and to any active
		// children.
		starter.SetActive(true);
	}

	static RectTransform Rect(string name, Transform parent)
	{
		// The RectTransform replaces the object's plain Transform, and SetParent keeps the world
		// position at the origin.
		var rect = new GameObject(name).AddComponent<RectTransform>();
		rect.parent = parent;
		return rect;
	}

	static Text Label(string name, Transform parent) => Rect(name, parent).gameObject.AddComponent<Text>();

	static AudioSource Sound(string name, Transform parent, string clip)
	{
		var source = Rect(name, parent).gameObject.AddComponent<AudioSource>();
		source.clip = Clip(clip);
		return source;
	}

	/// <summary>
	/// A clip is only its name; AudioSource prints "sound: " and that name, which the tests count.
	/// </summary>
	static AudioClip Clip(string name) => new AudioClip { name = name };

	static GameObject Box(string name, Vector3 position, Vector2 size)
	{
		var box = new GameObject(name) { transform = { position = position } };
		box.AddComponent<BoxCollider2D>().size = size;
		return box;
	}

	static Transform Player(string name)
	{
		var player = Engine.Prefab(name);
		player.tag = "Player";
		player.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 2.5f);
		player.AddComponent<Animator>();
		player.AddComponent<AudioSource>();
		// The tombstone is child 0, which View and the tests read through GetChild(0).
		new GameObject("Tombstone").transform.parent = player.transform;
		return player.transform;
	}

	// Reaches from the pillar (x 1) to past the player (x 5) on its side once scaled by the side.
	static Transform Branch(string name)
	{
		var branch = Engine.Prefab(name);
		// The tag that View and the tests search for; the Critical boxes test overlap against this
		// box.
		branch.tag = "Branch";
		var box = branch.AddComponent<BoxCollider2D>();
		box.size = new Vector2(4, 0.6f);
		box.offset = new Vector2(1.5f, 0);
		return branch.transform;
	}
}
