/*
 * Runs the chopping game. Update sends each frame either to the game-over sequence (menu state) or
 * to classic or practice play. An accepted tap goes through TrackInput, SendEvents, scoring and
 * MoreBranches. A passing tap steps the 12-block pillar ring and raises RespondToInputEvent, which
 * Pillar blocks answer by moving down. Classic mode also drains the meter every frame, refills it
 * per tap, levels up every 20 taps and ends the round when the meter falls below zero.
 * GameManagerAwake must run before the other setup methods, and AssignPlayerBeforePlay binds
 * player before play.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

/// <summary>
/// Scene-wide game controller reached through Singleton&lt;GameManager&gt;.Instance;
/// Repository.SetupScene drives its setup order, starting with GameManagerAwake.
/// </summary>
public class GameManager : Singleton<GameManager>{
	
	public enum GameMode{
		classic, practice
	}

	public enum Character{
		axeDude, punchDude
	}

	public enum ClickSide{
		left, right
	}
	
	public enum GameState{
		menu, game
	}

	public bool gameOver;
	public bool sendEvent;
	public bool leftAlert;
	public bool rightAlert;
	public bool deplete;
	public bool canPlay;
	public bool showAd;

	public bool help;
	public bool sameSide;

	//Music Checker
	public bool muteAllAudio;

	/// <summary>
	/// Has one entry, created in GameManagerAwake. Index 0 is the lock of the character at players
	/// index 1, and it stays true while highScore is below 500.
	/// </summary>
	public bool[] charactersLock;

	/// <summary>
	/// Alternates between 0 and 1, so MoreBranches spawns a branch on every second passing tap.
	/// </summary>
	int clicks;
	/// <summary>
	/// Counts taps since the last level-up; TrackLevel compares it with levelUpDegree, and
	/// LevelMeterActions reads it as progress.
	/// </summary>
	int levelClicksTracker;
	int levelUpDegree;
	int gameOverRuns;
	int unlockCuePlays;
	/// <summary>
	/// Indices into pillarBlocks of the lowest and highest block of the ring. They start at 0 and
	/// 11, and topBlock stays one index behind bottomBlock modulo the block count.
	/// </summary>
	int bottomBlock;
	int topBlock;
	/// <summary>
	/// Highest valid index in pillarBlocks; both ring indices wrap past it.
	/// </summary>
	int lastBlock;
	/// <summary>
	/// Zero while the button is up, which lets punchDude pick one random attack per press.
	/// </summary>
	int animIterator;
	/// <summary>
	/// Counts game overs toward the next ad; see TrackAdsDisplay.
	/// </summary>
	int adIterator;
	public int totalClicks;

	public int currentScore;
	public int currentLevel;
	public int highScore;
	float lastInstanYPos;
	float maxMeter;
	float depleteDegree;
	float runningMeter;
	/// <summary>
	/// Time.time before which taps are ignored; each accepted tap moves it tapInterval ahead.
	/// </summary>
	float lastTap;

	public float currentMeterScale;
	/// <summary>
	/// Set in InitializeGameSettings to 5 units past the right screen edge, with farAwayL as its
	/// mirror on the left.
	/// </summary>
	public float farAwayR;
	public float farAwayL;
	public float currentlevelMeterScale;
	/// <summary>
	/// Minimum seconds between accepted taps; 0.07 caps input at about 14 taps per second.
	/// </summary>
	public float tapInterval;
	
	/// <summary>
	/// World x of the right screen edge and world y of the top edge, filled by
	/// ScreenEdgesWorldCoords.
	/// </summary>
	public Vector2 screenEndPoints;
	Vector3 playerStartPos;
	Vector3 playerStartScale;
	Vector3 pillarStartPos;
	Vector3 helpStartPos;
	Vector3 helpPos;

	Repository repo;
	List<Transform> pillarBlocks = new List<Transform>();

	[SerializeField]
	Transform mainCam;
	[SerializeField]
	Transform player;
	[SerializeField]
	Transform playerInstance;
	[SerializeField]
	Transform pillarsSet;
	[SerializeField]
	Transform blast;
	[SerializeField]
	Transform swoosh;
	Animator playerAnimController;
	Animator blastAnimController;

	public Transform blastL;
	public Transform blastR;
	public Transform helperSpriteTransform;

	public Animator blastAnimControllerL;
	public Animator blastAnimControllerR;
	public Animator swooshAnimController;

	public delegate void RespondToInputDel ();
	/// <summary>
	/// Raised once per passing tap from SendEvents, after the ring has stepped; Pillar blocks
	/// subscribe StepDown while they are enabled.
	/// </summary>
	public static event RespondToInputDel RespondToInputEvent;

	public ClickSide playerClick;
	public GameState gameState;
	public Character characterType;
	public GameMode gameMode;

	public Transform Player {
		get {
			return playerInstance;
		}
	}

	/// <summary>
	/// Finds Repository on the object named GameStarter. Every later setup method reads prefabs
	/// from repo, so this method must run first.
	/// </summary>
	public void GameManagerAwake(){
		repo = GameObject.Find ("GameStarter").GetComponent<Repository> ();
		mainCam = repo.mainCamera;
		
		screenEndPoints = ScreenEdgesWorldCoords();
		repo.BackgroundWallpaper.gameObject.SetActive (true);

		// Negating the top edge's y and adding 2 puts the pillar base 2 units above the bottom
		// edge when the camera is centred at y 0. The player stands 3.5 units right of the base
		// and 1.4 above it, facing left through x scale -1.
		float pillarYPos = -screenEndPoints.y + 2;
		pillarStartPos = new Vector3(0,pillarYPos,0);

		playerStartPos = new Vector3(3.5f, pillarYPos+1.4f, 0);
		playerStartScale = new Vector3 (-1, 1, 1);
		
		// Uses the same 2.2 drop below the player that ShowHelp and HelperHitBranch use.
		helpStartPos = new Vector3 (playerStartPos.x, playerStartPos.y-2.2f, 0);

		charactersLock = new bool[1];
	}

	/// <summary>
	/// Resets per-round state. gameOverRuns at 0 re-arms GameOverCall, and the meter starts half
	/// full: runningMeter 50 of 100 gives a scale of 0.5. sendEvent must be set true here, because
	/// SendEvents never sets it back.
	/// </summary>
	public void InitializeGameSettings(){
		gameOver = false;
		sendEvent = true;
		leftAlert = false;
		rightAlert = false;
		
		farAwayR = screenEndPoints.x+5;
		farAwayL = -screenEndPoints.x-5;
		
		maxMeter = 100;
		runningMeter = maxMeter/2;
		currentMeterScale = runningMeter/maxMeter;
		depleteDegree = 6;
		clicks = 0;
		levelClicksTracker = 0;
		levelUpDegree = 20;
		gameOverRuns = 0;
		animIterator = 0;
		
		currentScore = 0;
		currentLevel = 0;

		// Hides child 0 of player, which GameOverCall shows at death.
		player.GetChild(0).gameObject.SetActive(false);

		lastTap = 0;
		tapInterval = 0.07f;
		showAd = false;
	}

	public void ResetAdIterator(){
		adIterator = 0;
	}

	public void RetrieveTotalChops(){
		totalClicks = PlayerPrefs.GetInt("TotalChops");
	}

	public void RetrieveHighScores(){
		highScore = PlayerPrefs.GetInt("HighScore");
	}

	/// <summary>
	/// Spawns players[0] with a Chopper that takes its audio from index 0 of the clip arrays, and
	/// makes axeDude playable. It does not assign player, so AssignPlayerBeforePlay is still
	/// needed.
	/// </summary>
	public void ShowPlayer(){
		repo = GameObject.Find ("GameStarter").GetComponent<Repository> ();

		playerInstance = Instantiate(repo.players[0], playerStartPos, Quaternion.identity);
		playerInstance.gameObject.AddComponent<Chopper> ();

		playerInstance.localScale = playerStartScale;
		playerInstance.GetChild(0).gameObject.SetActive(false);

		//player
		playerInstance.GetComponent<Chopper>().chopAudio = repo.chopAudioClips[0];
		playerInstance.GetComponent<Chopper>().deathAudio = repo.deathAudioClips[0];
		playerInstance.GetComponent<Chopper>().hitAudio = repo.hitAudioClip;

		playerAnimController = playerInstance.GetComponent<Animator>();
		if(help){
			PutHelperCollider();
		}

		characterType = Character.axeDude;
		canPlay = true;
	}

	public void PutHelperCollider(){
		// Places the helper collider 2 units above the player and parents it there, so it follows
		// the player.
		Vector3 colliderStartPos = new Vector3(playerInstance.position.x, playerInstance.position.y + 2, playerInstance.position.z);
		Transform helperColliderInstance = Instantiate(repo.helperCollider, colliderStartPos, Quaternion.identity);
		
		helperColliderInstance.parent = playerInstance;
	}

	/// <summary>
	/// Builds 12 blocks under a new PillarBlocks object. Each block is placed at child 0 of the one
	/// below, so child 0 marks where the next block sits. Blocks are appended to pillarBlocks;
	/// ClearExistingPillar is what empties the list and destroys the old parent.
	/// </summary>
	public void ShowPillar(){
		//For Task Organization:
		GameObject pillarSet = new GameObject();
		pillarSet.name = "PillarBlocks";
		pillarsSet = pillarSet.transform;

		//Pillar Blocks
		Transform pillarBlockInstance = Instantiate(repo.pillarBlock, pillarStartPos, Quaternion.identity);
		pillarBlockInstance.gameObject.AddComponent<Pillar> ();

		pillarBlocks.Add (pillarBlockInstance);
		pillarBlockInstance.SetParent(pillarSet.transform);

		//Subsequent Blocks
		Vector3 nextPos = pillarBlockInstance.GetChild(0).position;
		
		for(int i = 0; i < 11; i++){
			Transform instance = Instantiate(repo.pillarBlock, nextPos, Quaternion.identity);
			instance.gameObject.AddComponent<Pillar> ();

			pillarBlocks.Add (instance);
			instance.SetParent(pillarSet.transform);
			nextPos = instance.GetChild(0).position;
		}

		// lastBlock is 11 for 12 blocks.
		bottomBlock = 0;
		topBlock = lastBlock = pillarBlocks.Count-1;
	}

	public void ShowGrass(){
		Vector3 grassInstancePos = new Vector3(pillarStartPos.x, pillarStartPos.y-0.2f, pillarStartPos.z);
		Instantiate (repo.grass, grassInstancePos, Quaternion.identity);
	}

	/// <summary>
	/// Does nothing unless help is on. It replaces any previous helper sprite with one placed 2.2
	/// below the current player position and parented to the player.
	/// </summary>
	public void ShowHelp(){
		if(help){
			if (helperSpriteTransform)
				Destroy(helperSpriteTransform.gameObject);

			helpPos = new Vector3 (playerInstance.position.x, playerInstance.position.y-2.2f, playerInstance.position.z);
			Transform helpSpriteInstance = Instantiate(repo.helperSprite, helpStartPos, Quaternion.identity);
			helpSpriteInstance.position = helpPos;

			helperSpriteTransform = helpSpriteInstance;
			helperSpriteTransform.SetParent(playerInstance);
		}
	}

	public void DeleteHelperSprite(){
		if (helperSpriteTransform)
			Destroy(helperSpriteTransform.gameObject);
	}

	/// <summary>
	/// Creates three blasts: a centre one at (0,-8) and side copies 4 units left and right at 0.4
	/// scale. All start inactive until BlastEffects enables one.
	/// </summary>
	public void PutBlastObject(){
		Vector3 blastStartPos = new Vector3(0, -8, 0);

		blast = Instantiate(repo.BlastObject, blastStartPos, Quaternion.identity);
		blastL = Instantiate(repo.BlastObject, new Vector3(blastStartPos.x-4f, blastStartPos.y, blastStartPos.z), Quaternion.identity);
		blastR = Instantiate(repo.BlastObject, new Vector3(blastStartPos.x+4f, blastStartPos.y, blastStartPos.z), Quaternion.identity);

		blast.name = "Center Blast";
		blastL.name = "Left Blast";
		blastR.name = "Right Blast";

		blastAnimController = blast.GetComponent<Animator>();
		blastAnimControllerL = blastL.GetComponent<Animator>();
		blastAnimControllerR = blastR.GetComponent<Animator>();

		blast.gameObject.SetActive(false);
		blastL.gameObject.SetActive(false);
		blastR.gameObject.SetActive(false);

		blastL.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		blastR.localScale = new Vector3(0.4f, 0.4f, 0.4f);
	}

	/// <summary>
	/// The swoosh stays inactive until PlaySwooshAnimation enables it.
	/// </summary>
	public void PutSwooshObject(){
		Transform swooshInstance = Instantiate(repo.swoosh, playerStartPos, Quaternion.identity);
	
		swoosh = swooshInstance;
		swooshAnimController = swoosh.GetComponent<Animator>();
		swoosh.gameObject.SetActive(false);
	}

	void Update () {
		TrackEscapeKey();

		// In menu state GameOverCall runs every frame, and its gameOverRuns guard lets its body run only
		// once per round.
		switch (gameState) {
		case GameState.menu:
			GameOverCall();
			break;
		case GameState.game:
			RunGame();
			break;
		}
	}

	void RunGame(){
		if (gameMode == GameMode.practice) {
			RunPracticeGame();
		}else if(gameMode == GameMode.classic){
			RunClassicGame();
		}
	}
	/// <summary>
	/// Practice mode has no meter and no levels, so a round ends only when SendEvents sets
	/// gameOver. Score rises, but totalClicks does not.
	/// </summary>
	void RunPracticeGame(){
		if (!gameOver) {
			if (TrackInput()) {
				MaintainTapTextScale();
				SendEvents();
				IncreaseClicks();
				MoreBranches();
			}
		} else {
			gameState = GameState.menu;
		}
	}
	/// <summary>
	/// MeterActions runs every frame before input is read, so the meter can end the round without
	/// any tap. AnimateMeter tells the GUI whether this frame had an accepted tap.
	/// </summary>
	void RunClassicGame(){
		if (!gameOver) {
			MeterActions();

			if (TrackInput()) {
				MaintainTapTextScale();
				SendEvents();
				IncreaseMeterAndClicks();
				MoreBranches();
				TrackLevel();

				AnimateMeter(true);
			}else{
				AnimateMeter(false);
			}
			
		} else
			gameState = GameState.menu;
	}

	/// <summary>
	/// Moves the helper sprite to the player's mirrored x, which is the opposite side, keeping it
	/// 2.2 below.
	/// </summary>
	public void HelperHitBranch(){
		Vector3 repositionHelpSprite = new Vector3 (-playerInstance.position.x, playerInstance.position.y-2.2f, playerInstance.position.z);
		helperSpriteTransform.position = repositionHelpSprite;
	}

	/// <summary>
	/// Decides whether a tap passes. An alert on a side makes a tap on that side fail: sendEvent
	/// goes false, and then gameOver is set. A tap on the other side clears the alert. leftAlert is
	/// checked first. For example, with leftAlert true, a left tap ends the round, while a right
	/// tap clears leftAlert and passes.
	/// </summary>
	void SendEvents(){

		if (leftAlert) {
			if (playerClick == ClickSide.left){
				sendEvent = false;
			}else{
				leftAlert = false;
			}
		}else if(rightAlert){
			if(playerClick == ClickSide.right){
				sendEvent = false;
			}else{
				rightAlert = false;
			}
		}
		
		if (sendEvent) {
			BlastEffects(blast, blastAnimController);
			RepositionPillarBlocks ();
			
			if (RespondToInputEvent != null) {
				RespondToInputEvent ();
			}
			
		} else{
			gameOver = true;
		}
		
	}

	void IncreaseClicks(){
		currentScore++;
	}

	/// <summary>
	/// Each tap adds 2.62 of 100 (0.0262 of scale), but only while the scale from the last
	/// MeterActions is under 3.4, the clamp's top. Only classic mode increases totalClicks.
	/// </summary>
	void IncreaseMeterAndClicks(){
		if(currentMeterScale < 3.4f){
			runningMeter += 2.62f;
		}

		currentScore++;
		levelClicksTracker++;
		totalClicks++;
	}

	void AnimateMeter(bool input){
		repo.guiClass.AnimateMeter(input);
	}

	/// <summary>
	/// Acts only on passing taps. Tap 1 sets clicks to 1; tap 2 spawns a branch and resets clicks
	/// to 0.
	/// </summary>
	void MoreBranches(){
		if (sendEvent) {
			if(clicks < 1){
				clicks++;
			}else{
				BranchIt();
				clicks = 0;
			}
		}
	}

	/// <summary>
	/// levelClicksTracker is incremented before this call, so the first level-up comes on the 20th
	/// tap (20 % 20 == 0). IncreaseLevel then resets the tracker to 0.
	/// </summary>
	void TrackLevel(){
		int modulo = levelClicksTracker % levelUpDegree;
		if (modulo == 0) {
			IncreaseLevel();
		}
	}

	/// <summary>
	/// The check reads currentLevel before it is incremented. depleteDegree therefore rises on 26
	/// level-ups (levels 0 through 25), from 6 to 19 units per second.
	/// </summary>
	void IncreaseLevel(){
		//speed and meter deteriorating thing
		if(currentLevel <= 25){
			depleteDegree += 0.5f;
		}

		currentLevel++;
		levelClicksTracker = 0;

		if (gameMode == GameMode.classic) {
			TrackInGameUnlock();
		}
		
		//GUI
		repo.ReachUpdateCurrentLevelGUIMethod();
	}

	void TrackInGameUnlock(){
		// At 20 taps per level, a currentLevel above 24 means at least 500 classic taps. That is a
		// score of 500, the threshold CheckUnlockables uses.
		if (currentLevel > 24 && charactersLock[0]) {
			// unlockCuePlays limits the unlock sound to one play; CheckUnlockables sets it back to 0 only
			// while the character is locked.
			while(unlockCuePlays < 1){
				repo.guiClass.bgAudioSource.PlayOneShot(repo.unlockAudioClip, 1.0F);
				unlockCuePlays++;
			}
		}
	}

	/// <summary>
	/// Converts the bottom-right screen corner's x and the top-left corner's y into world units
	/// with the main camera.
	/// </summary>
	public Vector2 ScreenEdgesWorldCoords() {
		Vector2 screenEdge;
		screenEdge.x = mainCam.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x;
		screenEdge.y = mainCam.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0,Screen.height,0)).y;
		return screenEdge;
	}

	/// <summary>
	/// Returns true only for a press this frame after the cooldown. CertainAnimations runs on every
	/// frame past the cooldown, whether or not there is a press. A press at world x above 0 puts
	/// the player on the right at 3.5 with x scale -1; a press below 0 puts it on the left at -3.5
	/// with scale 1. A press at x exactly 0, or no press, counts as no tap.
	/// </summary>
	bool TrackInput(){
		if (Time.time > lastTap) {
			CertainAnimations();

			Vector3 clickCoords = GetMouseClickCoords();
			if (clickCoords.x > 0) {
				playerClick = ClickSide.right;
				ReplacePlayerPosition(playerStartPos.x, -1f);
				lastTap = Time.time + tapInterval;
				return true;
			} else if (clickCoords.x < 0) {
				playerClick = ClickSide.left;
				ReplacePlayerPosition(-playerStartPos.x, 1.0f);
				lastTap = Time.time + tapInterval;
				return true;
			}

			return false;
		}else
			return false;
	}

	/// <summary>
	/// Copies the player's scale so the helper text flips with the player, but only while the
	/// helper is still attached; once HelperScript unparents it, its scale is left as it is.
	/// </summary>
	void MaintainTapTextScale(){
		if (helperSpriteTransform && helperSpriteTransform.parent == playerInstance) {
			helperSpriteTransform.localScale = playerInstance.localScale;
		}
	}

	/// <summary>
	/// Returns the world position of this frame's press, or Vector3.zero when there is none, which
	/// TrackInput treats as no tap.
	/// </summary>
	Vector3 GetMouseClickCoords() {
		if(Input.GetMouseButtonDown(0))
			return mainCam.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
		
		return Vector3.zero;
	}

	void ReplacePlayerPosition(float xPos, float dir){
		player.position = new Vector3(xPos, player.position.y, player.position.z); //You chop left/right depending mainly on input
		player.localScale = new Vector3(dir, 1,1); //What to do with 2D anims. z keep at 1
	}

	void CertainAnimations(){
		CharacterAnimations();
	}

	/// <summary>
	/// Plays Attack while the button is held. Releasing resets animIterator, which re-arms
	/// punchDude's random attack choice.
	/// </summary>
	void CharacterAnimations(){
		if(Input.GetMouseButton (0)){
			PlayAnimation(playerAnimController, "Attack");
		}else{
			animIterator = 0;
			PlayAnimation(playerAnimController, "Idle");
		}
	}

	public void BlastEffects(Transform blastType, Animator blastTypecontroller){
		blastType.gameObject.SetActive(true);
		PlayAnimation(blastTypecontroller, "BlastAnimState");
	}

	/// <summary>
	/// Maps logical names to Animator state names. Blast and swoosh names pass through unchanged;
	/// Idle, Attack and Death map per characterType. For punchDude, Attack picks Chop1Anim or
	/// Chop2Anim (Random.Range(0,2) gives 0 or 1) only while animIterator is 0, so one choice is
	/// made per press.
	/// </summary>
	public void PlayAnimation(Animator controller, string animType){
		string anim = string.Empty;

		//for blasts
		if(animType == "BlastAnimState"){
			anim = animType;
		}else if(animType == "SwooshAnim"){
			anim = animType;
		}else{
			//Axe Dude
			if(characterType == Character.axeDude){
				switch (animType) {
				case "Idle":
					anim = "IdleAnim";
					break;
				case "Attack":
					anim = "ChopAnim";
					break;
				case "Death":
					anim = "Death2Anim";
					break;
				}
			}
			//Punch Dude
			else if(characterType == Character.punchDude){
				switch (animType) {
				case "Idle":
					anim = "IdleAnim";
					break;
				case "Attack":
					while(animIterator < 1){
						int rando = Random.Range (0, 2);
						if(rando > 0){
							anim = "Chop1Anim";
						}else{
							anim = "Chop2Anim";
						}
						animIterator++;
					}
					break;
				case "Death":
					anim = "DeathAnim";
					break;
				}
			}
		}

		controller.Play(anim);
	}

	public void PlaySwooshAnimation(){
		swoosh.gameObject.SetActive(true);
		PlayAnimation(swooshAnimController, "SwooshAnim");
	}

	/// <summary>
	/// Moves the bottom block on top of the top block, so the 12 blocks cycle as a ring; a target it
	/// is still moving to moves with it.
	/// </summary>
	public void RepositionPillarBlocks(){
		pillarBlocks[bottomBlock].GetComponent<Pillar>().newPos += pillarBlocks[topBlock].GetChild(0).position - pillarBlocks[bottomBlock].position;
		pillarBlocks[bottomBlock].position = pillarBlocks[topBlock].GetChild(0).position;
		
		// Only one index can pass lastBlock per call. For example, bottom 0 and top 11 become 1
		// and 12, and top wraps to 0. Bottom 11 and top 10 become 12 and 11, and bottom wraps to
		// 0.
		bottomBlock++;
		topBlock++;
		
		if(bottomBlock > lastBlock){
			bottomBlock = 0;
		}else if(topBlock> lastBlock) {
			topBlock = 0;
		}
	}

	/// <summary>
	/// Random.Range(0,2) returns 0 or 1, so rando is -1 or 1, and x is -1.5 or 1.5. The branch
	/// spawns 1 unit above the top edge. The prefab index from Random.Range(0,3) is 0 to 2, so
	/// repo.branches needs at least three entries. The x scale mirrors the prefab for left
	/// branches.
	/// </summary>
	void BranchIt(){
		int rando = Random.Range(0,2)*2-1;
		float xPos = rando*1.5f;
		
		float yPos = screenEndPoints.y+1f;
		Vector3 spawnPos = new Vector3(xPos, yPos, 0);
		
		int branchIteration = Random.Range(0, 3);
		Transform branch = Instantiate(repo.branches[branchIteration], spawnPos, Quaternion.identity);
		branch.gameObject.AddComponent<Branch> () ;
		
		Vector3 dir = Vector3.zero;
		if(rando > 0){
			dir = new Vector3 (1,1,1);
			branch.GetComponent<Branch>().branchSide = Branch.Side.right;
		}else{
			dir = new Vector3 (-1,1,1);
			branch.GetComponent<Branch>().branchSide = Branch.Side.left;
		}
		
		branch.localScale = dir;
	}

	/// <summary>
	/// Checks the scale left by the last frame, so the round ends on the first frame that starts
	/// with the scale below 0. For example, depleteDegree 6 drains 6 of 100 per second, so from 0.5
	/// with no taps the scale passes 0 after about 8.3 seconds.
	/// </summary>
	void MeterActions(){

		if (currentMeterScale >= 0) {
			runningMeter -= Time.deltaTime * depleteDegree;
			currentMeterScale = runningMeter / maxMeter;
		} else {
			gameOver = true;
			currentMeterScale = 0;
		}
		
		currentMeterScale = Mathf.Clamp (currentMeterScale, -0.1f, 3.4f);
		//Within boundaries

		LevelMeterActions();
	}
	
	/// <summary>
	/// Gives progress to the next level as a value from 0 to 1; the float cast avoids integer
	/// division. For example, 5 of 20 taps gives 0.25.
	/// </summary>
	void LevelMeterActions(){
		currentlevelMeterScale = (float) levelClicksTracker/levelUpDegree;
	}

	public void ClearExistingBranches(){
		GameObject[] existingBranches = GameObject.FindGameObjectsWithTag("Branch");
		foreach(GameObject branch in existingBranches){
			Destroy(branch);
		}
	}

	public void ClearExistingPillar(){
		pillarBlocks.Clear();
		Destroy(pillarsSet.gameObject);
	}

	void GameOverCall(){
		// gameOverRuns is set to 0 only in InitializeGameSettings, so the game-over effects run once per
		// round.
		while(gameOverRuns < 1){
			// If gameOver is false on that first menu frame, gameOverRuns still advances, so the
			// effects wait until InitializeGameSettings re-arms it.
			if(gameOver){
				print ("Game Over");

				//Animate Character
				PlayAnimation(playerAnimController, "Death");
				player.GetComponent<Chopper>().PlayDeath();
				player.GetChild(0).gameObject.SetActive(true);
				
				//Highscore
				CompareHighScores();
				
				//Ads
				TrackAdsDisplay();

				repo.guiClass.UpdateScoresGUI();
				repo.guiClass.GameOverGUI();
			}
			
			gameOverRuns++;
		}
	}

	/// <summary>
	/// Shows a Unity Ads ad only if one is ready; otherwise nothing happens.
	/// </summary>
	public void ShowAd(){

		if (Advertisement.IsReady()) {
			Advertisement.Show();
		}
	}

	/// <summary>
	/// Only classic scores count, and they are saved under HighScore in PlayerPrefs.
	/// </summary>
	void CompareHighScores(){
		if(gameMode == GameMode.classic && currentScore > highScore){
			PlayerPrefs.SetInt("HighScore", currentScore);
			highScore = PlayerPrefs.GetInt("HighScore");
		}
	}

	/// <summary>
	/// Sets showAd on every fourth game over. Counts 1 to 3 leave it false; the 4th sets it and
	/// resets the count to 0.
	/// </summary>
	void TrackAdsDisplay(){
		adIterator++;

		if(adIterator > 3){
			showAd = true;
			ResetAdIterator();
		}else{
			showAd = false;
		}
	}

	/// <summary>
	/// Swaps in players[index] with audio from the same index of the clip arrays, so those arrays
	/// run parallel to players. Index 0 is always playable; index 1 is playable only once unlocked
	/// and gets a lock icon otherwise. Other indices leave characterType and canPlay unchanged.
	/// playerAnimController and player are not updated here; AssignPlayerBeforePlay does that.
	/// </summary>
	public void ReplaceCharacter(int index){
		Destroy(playerInstance.gameObject);

		playerInstance = Instantiate(repo.players[index], playerStartPos, Quaternion.identity);

		playerInstance.gameObject.AddComponent<Chopper> ();

		//player
		playerInstance.GetComponent<Chopper>().chopAudio = repo.chopAudioClips[index];
		playerInstance.GetComponent<Chopper>().deathAudio = repo.deathAudioClips[index];
		playerInstance.GetComponent<Chopper>().hitAudio = repo.hitAudioClip;

		playerInstance.GetChild(0).gameObject.SetActive(false);
		playerInstance.localScale = playerStartScale;

		ShowHelp();
		if(help){
			PutHelperCollider();
		}

		//CharacterType
		switch(index){
		case 0:
			characterType = Character.axeDude;
			
			canPlay = true;
			break;
		case 1:
			characterType = Character.punchDude;
			
			CheckCharacterLockStatus(0);
			break;
		}
	}

	/// <summary>
	/// Refreshes the lock from the stored high score first. A locked character gets a lock icon
	/// above and to its right, parented to it, and canPlay goes false.
	/// </summary>
	void CheckCharacterLockStatus(int cIndex){
		CheckUnlockables();

		if (charactersLock[cIndex]) {
			Vector3 lockIconStartPos = new Vector3(playerInstance.position.x+1, playerInstance.position.y+1.5f, playerInstance.position.z);
			Transform lockIconInstance = Instantiate(repo.lockIcon, lockIconStartPos, Quaternion.identity);

			lockIconInstance.parent = playerInstance;
			canPlay = false;
		} else if (!charactersLock[cIndex]) {
			canPlay = true;
		}
	}

	/// <summary>
	/// Must run before a round starts, because input and game-over code act on player, not
	/// playerInstance.
	/// </summary>
	public void AssignPlayerBeforePlay(){
		player = playerInstance;
		playerAnimController = playerInstance.GetComponent<Animator>();
	}

	/// <summary>
	/// For example, a highScore of 499 keeps index 0 locked and lets the unlock cue play again. A
	/// highScore of 500 unlocks it and marks the cue as played.
	/// </summary>
	public void CheckUnlockables(){
		charactersLock[0] = highScore < 500;

		if (charactersLock [0]) {
			unlockCuePlays = 0;
		}else{
			unlockCuePlays = 1;
		}
	}

	/// <summary>
	/// Quits while Escape is held; Update calls this first in every state.
	/// </summary>
	void TrackEscapeKey(){
		if (Input.GetKey(KeyCode.Escape)) { 
			Application.Quit();
		}
	}
}
