using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh on play/'s scenes and drives it as the host does.
public class GameTests : IDisposable
{
	/// <summary>
	/// Holds every line printed since the test began, so sound, ad and address lines can be
	/// searched or counted afterwards.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		// Redirected before anything runs, so lines printed while a scene is built are captured
		// too.
		Console.SetOut(output);
		Host.Setup();
		// This must come after Host.Setup, which sets a relative path. GetTempFileName creates an
		// empty file, so Load reads no lines and every GetInt gives 0 until a test stores a value.
		PlayerPrefs.path = Path.GetTempFileName();
		// A fixed seed makes the branch sides and the chops needed in each ChopUntil loop the same
		// on every run.
		UnityEngine.Random.InitState(7);
	}

	public void Dispose() => File.Delete(PlayerPrefs.path);

	/// <summary>
	/// Read anew on each use, so after a scene reload it gives whatever instance the singleton
	/// holds at that moment.
	/// </summary>
	static GameManager Game => Singleton<GameManager>.Instance;
	static GameGUI Gui => GameObject.Find("Canvas").GetComponent<GameGUI>();
	/// <summary>
	/// The last state passed to Animator.Play; it becomes null again when the player's object is
	/// disabled.
	/// </summary>
	static string Animation => Game.Player.GetComponent<Animator>().state;
	/// <summary>
	/// Counts occurrences across all output so far: output holding "sound: hit" twice splits into
	/// three pieces, which gives 2.
	/// </summary>
	int Count(string text) => output.ToString().Split(text).Length - 1;

	static void Run(params string[] commands)
	{
		foreach (var command in commands) Host.Command(command);
	}

	/// <summary>
	/// The high score is stored before the scene is built so the menu can read it; test 952 expects
	/// 42 to be shown. Then 30 frames let the menu settle.
	/// </summary>
	static void Menu(int highScore = 0)
	{
		PlayerPrefs.SetInt("HighScore", highScore);
		Engine.Start(1);
		Host.Frames(0.5f);
	}

	/// <summary>
	/// After "play", the 12 frames of the default wait plus 12 more give the round time to begin.
	/// </summary>
	static void Play()
	{
		Menu();
		Run("play", "wait 0.2");
	}

	/// <summary>
	/// Capped at 4000 frames, about 66.7 s, so a round that never ends stops the loop and the
	/// test's later checks fail.
	/// </summary>
	static void UntilGameOver()
	{
		for (int i = 0; i < 4000 && !Game.gameOver; i++) Engine.Frame(1 / 60f);
	}

	/// <summary>
	/// Branches step 2.8 at a time from 11 (11, 8.2 … -3.0, -5.8), so a tolerance of 0.1 picks one
	/// step.
	/// </summary>
	static GameObject BranchAt(float y) =>
		GameObject.FindGameObjectsWithTag("Branch").FirstOrDefault(b => Math.Abs(b.transform.position.y - y) < 0.1f);

	// A chop away from a branch one step above the player, else on the player's side; then frames.
	static void Chop(int frames = 6, float frameTime = 1 / 60f)
	{
		var branch = BranchAt(-3f);
		// Tap(true) taps the right half. A branch on the left (x < 0) gives a right tap and the
		// reverse, and with no branch above, the tap is on the player's own side. The default 6
		// frames wait 0.1 s, longer than the gap Taps_CloserThanTheIntervalAreIgnored shows to be
		// ignored.
		Host.Tap(branch ? branch.transform.position.x < 0 : Game.Player.position.x > 0);
		for (int i = 0; i < frames; i++) Engine.Frame(frameTime);
	}

	static void ChopUntil(Func<bool> seen)
	{
		// At most 600 chops; the assertion after the loop makes a condition that is never reached
		// fail instead of hanging.
		for (int i = 0; i < 600 && !seen(); i++) Chop();
		Assert.True(seen());
	}

	// Chops until a branch one step above the player stands on the player's side, or the other.
	static GameObject ChopUntilBranchAbove(bool onPlayerSide)
	{
		// The product of the two x values is positive when both are on the same side. Because >
		// binds tighter than ==, that result is then compared with onPlayerSide.
		ChopUntil(() => BranchAt(-3f) is GameObject b && b.transform.position.x * Game.Player.position.x > 0 == onPlayerSide);
		return BranchAt(-3f);
	}

	static void ChopToLevel(int level) => ChopUntil(() => Game.currentLevel >= level);

	/// <summary>
	/// Waits 0.3 s first, then returns how much the meter drops over the next 0.5 s (30 frames). At
	/// level 0 this is 0.03, given the 0.06 per second checked in
	/// Meter_DepletesRefillsAndEndsTheRound.
	/// </summary>
	static float Depletion()
	{
		Host.Frames(0.3f);
		float before = Game.currentMeterScale;
		Host.Frames(0.5f);
		return before - Game.currentMeterScale;
	}

	[Fact]
	public void Splash_FadesInWaitsAndLoadsTheMenu()
	{
		// Scene 0 is the splash. Its logo alpha passes about 0.5 after one second (60 frames).
		Engine.Start(0);
		var logo = GameObject.Find("Logo").GetComponent<Image>();
		Run("wait 1");
		Assert.InRange(logo.color.a, 0.45f, 0.55f);
		// At 3.8 s the logo is past full alpha but the splash still shows. By 4.2 s the menu scene
		// has been loaded at the end of a frame.
		Run("wait 2.8");
		Assert.True(logo.color.a > 1);
		Assert.Equal(0, Engine.scene);
		Run("wait 0.4");
		Assert.Equal(1, Engine.scene);
		Assert.NotNull(GameObject.Find("Canvas"));
	}

	[Fact]
	public void Menu_SetsUpTheSceneAndKeepsOneGameManager()
	{
		Menu(42);
		var first = Game;
		Assert.Equal(GameManager.GameState.menu, Game.gameState);
		// Vector3 == compares with a small tolerance, so float drift in the start position does
		// not fail the check.
		Assert.True(Game.Player.position == new Vector3(3.5f, -6.6f, 0));
		Assert.False(Game.Player.GetChild(0).gameObject.activeSelf);
		var pillar = GameObject.Find("PillarBlocks").transform;
		// Twelve blocks spaced 1.95 from the bottom at -8: the twelfth is at -8 + 1.95 × 11 =
		// 13.45. The Throws check on the next line proves there is no thirteenth.
		Assert.Equal(13.45f, pillar.GetChild(11).position.y, 3);
		Assert.Throws<ArgumentOutOfRangeException>(() => pillar.GetChild(12));
		Assert.NotNull(GameObject.Find("Grass"));
		// Blasts and the swoosh are absent from the menu; Find only sees active objects.
		Assert.All(new[] { "Center Blast", "Left Blast", "Right Blast", "Swoosh" }, name => Assert.Null(GameObject.Find(name)));
		Assert.Equal("42", Gui.highScoreText.text);
		Assert.Equal(0f, Gui.flyingLeftGUI[0].localPosition.x);
		Assert.Equal(0f, Gui.flyingRightGUI[0].localPosition.x);
		Run("classic");
		Assert.Contains("sound: mode click", output.ToString());

		// LoadLevel only records the index, and the scene is rebuilt at the end of the next frame.
		// The test then expects the same GameManager but a live player again.
		Application.LoadLevel(1);
		Run("wait 0.2");
		Assert.Same(first, Game);
		Assert.True(Game.Player);
	}

	[Fact]
	public void PlayButton_StartsAFreshClassicRound()
	{
		Menu();
		// Twelve seconds is long enough for the meter to run out. A second "play" must then
		// destroy the old player and pillar (false through the implicit bool of a dead Object) and
		// make new ones.
		Run("play", "left", "right", "wait 12");
		var player = Game.Player;
		var pillar = GameObject.Find("PillarBlocks");
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Branch"));
		Run("play", "wait 0.2");
		Assert.Equal(GameManager.GameState.game, Game.gameState);
		Assert.False(Game.gameOver);
		Assert.Equal(0, Game.currentScore);
		Assert.False(player);
		Assert.False(Game.Player.GetChild(0).gameObject.activeSelf);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Branch"));
		Assert.False(pillar);
		Assert.NotNull(GameObject.Find("PillarBlocks"));
		Assert.True(Gui.meter.gameObject.activeSelf && Gui.levelMeter.gameObject.activeSelf && Gui.currentScoreText.gameObject.activeSelf);
		Assert.False(Gui.panel1.gameObject.activeSelf);
	}

	[Fact]
	public void Chop_MovesThePlayerAndStepsThePillarAndBranches()
	{
		Play();
		var pillar = GameObject.Find("PillarBlocks").transform;
		var bottom = pillar.GetChild(0);
		// Host.Tap runs exactly one frame, so these checks see the state straight after the frame
		// of the tap.
		Host.Tap(false);
		Assert.Equal("ChopAnim", Animation);
		Assert.NotNull(GameObject.Find("Center Blast"));
		Run("wait 0.2");
		Assert.True(Game.Player.position == new Vector3(-3.5f, -6.6f, 0));
		Assert.Equal(1f, Game.Player.localScale.x);
		Assert.Equal(1, Game.currentScore);
		Assert.Contains("sound: axe chop", output.ToString());
		// The chopped bottom block moves to the top, 13.45, and the next block takes its place at
		// -8.
		Assert.Equal(13.45f, bottom.position.y, 3);
		Assert.Equal(-8f, pillar.GetChild(1).position.y, 3);

		// Each Run("right") is 13 frames: the first spawns one branch at 11, the second steps it
		// to 8.2, and the third spawns a second branch.
		Run("right");
		var branch = Assert.Single(GameObject.FindGameObjectsWithTag("Branch"));
		Assert.Equal(11f, branch.transform.position.y, 3);
		Run("right");
		Assert.Equal(8.2f, branch.transform.position.y, 3);
		Assert.Single(GameObject.FindGameObjectsWithTag("Branch"));
		Run("right");
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Branch").Length);

		// A chop 0.083 s later, while the branches still move, keeps them on their 2.8 unit steps.
		Host.Tap(true);
		for (int i = 0; i < 4; i++) Engine.Frame(1 / 60f);
		Run("right");
		// Three more steps of 2.8 from 8.2 give 5.4, 2.6 and then -0.2, even though the middle
		// chop came mid-move.
		Assert.Equal(-0.2f, branch.transform.position.y, 3);
	}

	[Fact]
	public void Chops_KeepThePillarWholeAndSpawnBranchesOnBothSides()
	{
		Play();
		// Chops 0.075 s apart at 120 frames a second reach the blocks while they still move.
		Chop(7, 1 / 120f);
		Chop(7, 1 / 120f);
		var sides = new System.Collections.Generic.List<bool>();
		for (int i = 0; i < 40; i++)
		{
			Chop();
			if (BranchAt(11f) is GameObject spawned) sides.Add(spawned.transform.position.x > 0);
		}
		// Of 40 chops, exactly 20 leave a branch at the spawn height of 11, and both sides must
		// occur.
		Assert.Equal(20, sides.Count);
		Assert.Contains(true, sides);
		Assert.Contains(false, sides);
		var pillar = GameObject.Find("PillarBlocks").transform;
		var heights = Enumerable.Range(0, 12).Select(i => pillar.GetChild(i).position.y).OrderBy(y => y).ToArray();
		// Sorted heights must be exactly -8, -6.05 … 13.45, so fast chops leave no gap and no two
		// blocks at one height.
		for (int i = 0; i < 12; i++) Assert.Equal(-8f + 1.95f * i, heights[i], 2);
	}

	[Fact]
	public void Taps_CloserThanTheIntervalAreIgnored()
	{
		Play();
		Host.Tap(true);
		Engine.Frame(1 / 60f);
		Host.Tap(false);
		// A second tap two frames after the first is dropped: the score stays 1 and the player
		// stays on the right.
		Assert.Equal(1, Game.currentScore);
		Assert.True(Game.Player.position.x > 0);
		Engine.Frame(1 / 60f);
		Engine.Frame(1 / 60f);
		Host.Tap(false);
		// The tap at the fifth frame after the first chop is accepted.
		Assert.Equal(2, Game.currentScore);
	}

	[Fact]
	public void Meter_DepletesRefillsAndEndsTheRound()
	{
		Play();
		float start = Game.currentMeterScale;
		Run("wait 1");
		// At level 0 the meter drops 0.06 per second (0.001 a frame), and its scale on screen
		// follows the value.
		Assert.Equal(start - 0.06f, Game.currentMeterScale, 3);
		Assert.Equal(Game.currentMeterScale, Gui.meter.localScale.x, 2);
		float before = Game.currentMeterScale;
		Host.Tap(true);
		// The meter is white on the frame of the chop and red (green 0) a frame later; View prints
		// white or red from this green value.
		Assert.Equal(1f, Gui.meter.GetComponent<Image>().color.g);
		Engine.Frame(1 / 60f);
		Assert.Equal(0f, Gui.meter.GetComponent<Image>().color.g);
		// A chop adds 0.0262, less the 0.002 drained over the tap frame and the frame after it.
		Assert.Equal(before + 0.0262f - 0.002f, Game.currentMeterScale, 2);
		// Nine more seconds empty the meter: the round ends, the state returns to menu and the
		// meter is 0.
		Run("wait 9");
		Assert.True(Game.gameOver);
		Assert.Equal(GameManager.GameState.menu, Game.gameState);
		Assert.Equal(0f, Game.currentMeterScale);
	}

	[Fact]
	public void Levels_RiseEveryTwentyChopsAndDepleteFaster()
	{
		Play();
		// Nineteen chops stay at level 0; the twentieth gives level 1, shows "level 1" and adds
		// 0.0025 to the half-second drop. The label is hidden again within 1.3 s.
		for (int i = 0; i < 19; i++) Chop();
		Assert.Equal(0, Game.currentLevel);
		Assert.False(Gui.currentLevelText.gameObject.activeSelf);
		float atLevel0 = Depletion();
		Chop();
		Assert.Equal(1, Game.currentLevel);
		Assert.True(Gui.currentLevelText.gameObject.activeSelf);
		Assert.Equal("level 1", Gui.currentLevelText.text + Gui.currentLevelNumber.text);
		Assert.Equal(atLevel0 + 0.0025f, Depletion(), 3);
		Run("wait 1.3");
		Assert.False(Gui.currentLevelText.gameObject.activeSelf);
	}

	[Fact]
	public void UnlockCue_PlaysOnceAtLevel25AndTheMeterStopsSpeedingUp()
	{
		Play();
		float highest = 0;
		// The meter's peak is tracked up to level 24. Level 25 comes at a score of 500 (25 × 20)
		// with a single unlock sound, and from level 26 to 27 the drain stays the same.
		ChopUntil(() => { highest = Math.Max(highest, Game.currentMeterScale); return Game.currentLevel >= 24; });
		Assert.Equal(0, Count("sound: unlock"));
		ChopToLevel(25);
		Assert.Equal(500, Game.currentScore);
		Assert.Equal(1, Count("sound: unlock"));
		Assert.Equal(3.4f, highest);
		ChopToLevel(26);
		float atLevel26 = Depletion();
		ChopToLevel(27);
		Assert.Equal(atLevel26, Depletion(), 3);
		Assert.Equal(1, Count("sound: unlock"));
	}

	[Fact]
	public void Branches_EndTheRoundOnThePlayerOrUnderAnAlert()
	{
		Play();
		// A branch one step above on the other side raises the alert for its side. Chopping from
		// where the player stands clears the alert, lowers the branch to -5.8, and the next chop
		// removes it with a blast on its side.
		var branch = ChopUntilBranchAbove(false);
		bool left = branch.transform.position.x < 0;
		Assert.True(left ? Game.leftAlert : Game.rightAlert);
		Host.Tap(left);
		Host.Frames(0.1f);
		Assert.False(Game.leftAlert || Game.rightAlert);
		Assert.False(Game.gameOver);
		Assert.Equal(-5.8f, branch.transform.position.y, 3);
		Host.Tap(left);
		Host.Frames(0.1f);
		Assert.False(branch);
		Assert.NotNull(GameObject.Find(left ? "Left Blast" : "Right Blast"));

		// Moving under an alerted branch ends the round without the hit sound. Below, a branch
		// coming down on the player's own side ends it with one hit sound.
		Host.Tap(ChopUntilBranchAbove(false).transform.position.x > 0);
		Host.Frames(0.1f);
		Assert.True(Game.gameOver);
		Assert.Equal(0, Count("sound: hit"));

		Run("wait 2", "play", "wait 0.2");
		ChopUntilBranchAbove(true);
		Host.Tap(Game.Player.position.x > 0);
		Host.Frames(0.1f);
		Assert.True(Game.gameOver);
		Assert.Equal(1, Count("sound: hit"));
	}

	[Fact]
	public void GameOver_SavesTheHighScoreAndReopensTheMenu()
	{
		Play();
		// Three chops, then the meter runs out. Death2Anim is shown at 0.2 s and the death sound
		// follows by 0.5 s. The score of 3 is saved and shown, and the panel's left group starts
		// at x 1100 and is back at 0 within 1.5 s.
		Run("left", "right", "left");
		UntilGameOver();
		Host.Frames(0.2f);
		Assert.Equal("Death2Anim", Animation);
		Assert.True(Game.Player.GetChild(0).gameObject.activeSelf);
		Assert.Equal(0, Count("sound: axe death"));
		Host.Frames(0.3f);
		Assert.Equal(1, Count("sound: axe death"));
		Assert.Equal(3, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal("3", Gui.highScoreText.text);
		Assert.Equal("3", Gui.gameScoreText.text);
		Assert.True(Gui.panel1.gameObject.activeSelf);
		Assert.Equal(1100f, Gui.flyingLeftGUI[0].localPosition.x);
		Run("wait 1.5");
		Assert.Equal(0f, Gui.flyingLeftGUI[0].localPosition.x);

		// A later round scoring 1 shows 1 as the round score but leaves the stored 3, which a
		// fresh start reads back.
		Run("play", "right", "wait 12");
		Assert.Equal(3, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal("1", Gui.gameScoreText.text);

		Engine.Start(1);
		Host.Frames(0.1f);
		Assert.Equal("3", Gui.highScoreText.text);
	}

	[Fact]
	public void Ads_ShowOnEveryFourthGameOver()
	{
		Menu();
		for (int round = 1; round <= 5; round++)
		{
			// A 12-second wait lets each round time out. Round 4 is the first to show an ad, and
			// round 5 adds none, so the count stays 1.
			Run("play", "wait 12");
			Assert.Equal(round >= 4 ? 1 : 0, Count("ad shown"));
		}
	}

	[Fact]
	public void Modes_PracticeHasNoMeterNoLevelsAndSavesNoHighScore()
	{
		Menu();
		Run("practice");
		Assert.Equal(GameManager.GameMode.practice, Game.gameMode);
		Assert.False(Gui.pressedClassicButtonRT.gameObject.activeSelf);
		Assert.True(Gui.pressedPracticeButtonRT.gameObject.activeSelf);
		Run("play", "wait 0.2");
		Assert.False(Gui.meter.gameObject.activeSelf || Gui.levelMeter.gameObject.activeSelf);
		// In practice mode, 20 chops score 20 but stay at level 0, and ten idle seconds do not end
		// the round. Only a branch does, and the stored high score stays 0.
		for (int i = 0; i < 20; i++) Chop();
		Assert.Equal(20, Game.currentScore);
		Assert.Equal(0, Game.currentLevel);
		Run("wait 10");
		Assert.False(Game.gameOver);
		ChopUntilBranchAbove(true);
		Host.Tap(Game.Player.position.x > 0);
		Run("wait 2");
		Assert.True(Game.gameOver);
		Assert.Equal(0, PlayerPrefs.GetInt("HighScore"));

		Run("classic");
		Assert.Equal(GameManager.GameMode.classic, Game.gameMode);
		Assert.True(Gui.pressedClassicButtonRT.gameObject.activeSelf);
		Assert.False(Gui.pressedPracticeButtonRT.gameObject.activeSelf);
	}

	[Fact]
	public void Characters_CycleAndUnlockAtAHighScoreOf500()
	{
		// 499 is one short of the 500 unlock. Selecting plays the swish, starts the swoosh state,
		// rebuilds the pillar and moves to the locked punch character, whose play is rejected.
		// Selecting again returns to the axe.
		Menu(499);
		var pillar = GameObject.Find("PillarBlocks");
		Run("select");
		Assert.Contains("sound: swish", output.ToString());
		Assert.Equal("SwooshAnim", Game.swooshAnimController.state);
		Assert.False(pillar);
		Assert.NotNull(GameObject.Find("PillarBlocks"));
		Assert.Equal(GameManager.Character.punchDude, Game.characterType);
		Assert.False(Game.canPlay);
		Assert.NotNull(GameObject.Find("Lock Icon"));
		Run("play");
		Assert.Contains("sound: reject", output.ToString());
		Assert.Equal(GameManager.GameState.menu, Game.gameState);
		Run("select");
		Assert.Equal(GameManager.Character.axeDude, Game.characterType);
		Assert.True(Game.canPlay);

		// At 500 the punch character plays with no lock icon, chops with Chop1Anim or Chop2Anim
		// and dies with DeathAnim, using the punch sounds.
		Menu(500);
		Run("select", "play", "wait 0.2");
		Assert.Null(GameObject.Find("Lock Icon"));
		Host.Tap(false);
		Assert.Matches("^Chop[12]Anim$", Animation);
		UntilGameOver();
		Host.Frames(0.6f);
		Assert.Equal("DeathAnim", Animation);
		Assert.Contains("sound: punch chop", output.ToString());
		Assert.Contains("sound: punch death", output.ToString());
	}

	[Fact]
	public void Mute_PausesTheMusicAndSilencesTheGame()
	{
		Menu();
		var icon = Gui.muteAudioSource.GetComponent<Image>();
		// Muting pauses the music, swaps the icon and silences a whole round. Unmuting restores
		// the music and the icon, and clears muteAllAudio.
		Run("mute");
		Assert.False(Gui.bgAudioSource.isPlaying);
		Assert.Equal(Gui.muteOn, icon.sprite);
		Run("play", "wait 0.2", "left", "wait 12");
		Assert.Equal(0, Count("sound: play") + Count("sound: axe chop") + Count("sound: axe death"));
		Run("mute");
		Assert.True(Gui.bgAudioSource.isPlaying);
		Assert.Equal(Gui.muteOff, icon.sprite);
		Assert.False(Game.muteAllAudio);
	}

	[Fact]
	public void Help_SpriteFollowsThePlayerAndJumpsAwayFromABranch()
	{
		// The helper sprite sits 2.2 below the player and follows a chop. With a branch above on
		// the player's side, it moves to the mirrored x.
		Play();
		var sprite = Game.helperSpriteTransform;
		var below = new Vector3(0, -2.2f, 0);
		Assert.True(sprite.position == Game.Player.position + below);
		Run("left");
		Assert.True(sprite.position == Game.Player.position + below);
		ChopUntilBranchAbove(true);
		Assert.Equal(-Game.Player.position.x, sprite.position.x);

		UntilGameOver();
		// Help off leaves no live sprite, and help on makes a new one under the player, with the
		// button image swapped each time.
		Run("wait 2", "help");
		Assert.False(Game.helperSpriteTransform);
		Assert.Equal(Gui.helpOFF, Gui.helperAudioSource.GetComponent<Image>().sprite);
		Run("help");
		Assert.True(Game.helperSpriteTransform.position == Game.Player.position + below);
		Assert.Equal(Gui.helpON, Gui.helperAudioSource.GetComponent<Image>().sprite);
	}

	[Fact]
	public void Tweet_OpensTheAddressWithTheHighScore()
	{
		Menu(321);
		Run("tweet");
		// Single requires exactly one opened-address line, and it must carry the stored score.
		var url = output.ToString().Split('\n').Single(line => line.StartsWith("open url: "));
		Assert.StartsWith("open url: https://twitter.com/intent/tweet?text=", url);
		Assert.Contains("321", url);
	}

	[Fact]
	public void Escape_Quits()
	{
		Menu();
		// Esc reaches Application.Quit, which sets Engine.quit; Main's loop and Frames stop on
		// that flag.
		Run("esc");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void Background_DriftsRightAndWrapsToTheLeft()
	{
		Menu();
		var cloud = GameObject.FindGameObjectsWithTag("Cloud")[0].transform;
		var bird = GameObject.Find("Bird").transform;
		float cloudX = cloud.position.x;
		// After one second the cloud's x has grown. The bird must then jump back within 600
		// frames, to x -6.625 and a height from 1 to 9.
		Host.Frames(1);
		Assert.True(cloud.position.x > cloudX);
		bool wrapped = false;
		for (int i = 0; i < 600; i++)
		{
			float x = bird.position.x;
			Engine.Frame(1 / 60f);
			if (bird.position.x >= x) continue;
			wrapped = true;
			Assert.Equal(-6.625f, bird.position.x, 3);
			Assert.InRange(bird.position.y, 1, 9);
		}
		Assert.True(wrapped);
	}

	[Fact]
	public void Hover_BobsBetweenItsStartAndStartPlusDistance()
	{
		Menu();
		var hover = GameObject.Find("Hover").transform;
		float low = float.MaxValue, high = float.MinValue;
		// Over 180 frames (3 s) the height must reach both 5 and 5.5 and never leave that range.
		for (int i = 0; i < 180; i++)
		{
			Engine.Frame(1 / 60f);
			low = Math.Min(low, hover.position.y);
			high = Math.Max(high, hover.position.y);
		}
		Assert.Equal(5f, low, 3);
		Assert.Equal(5.5f, high, 3);
	}

	[Fact]
	public void Workout_KeyASendsTheBlockUpRightWhileItTurns()
	{
		Menu();
		var block = GameObject.Find("Workout Block").transform;
		var start = block.position;
		// Key A starts the turn on its own frame. After the extra 0.3 s the block has moved by (6,
		// 1.5), and 0.2 s later its angle no longer changes.
		Run("a");
		Assert.NotEqual(0f, block.eulerAngles.z);
		Run("wait 0.3");
		Assert.True(block.position == start + new Vector3(6, 1.5f, 0));
		float angle = block.eulerAngles.z;
		Run("wait 0.2");
		Assert.Equal(angle, block.eulerAngles.z);
	}

	[Fact]
	public void Blast_HidesWhenItsAnimationEnds()
	{
		Play();
		Host.Tap(true);
		Assert.NotNull(GameObject.Find("Center Blast"));
		// The blast clip lasts 0.5 s, so after 0.6 s DisableIt has hidden the blast.
		Host.Frames(0.6f);
		Assert.Null(GameObject.Find("Center Blast"));
	}

	[Fact]
	public void TotalChops_LoadsTheStoredValue()
	{
		Menu();
		PlayerPrefs.SetInt("TotalChops", 9);
		// A value stored after the scene starts is only picked up when RetrieveTotalChops is
		// called.
		Game.RetrieveTotalChops();
		Assert.Equal(9, Game.totalClicks);
	}
}
