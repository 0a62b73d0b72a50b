/*
 * Holds the scene's prefabs, audio clips and GUI reference, set in the inspector, and builds the
 * scene on Awake. GameManager looks this component up on the object named GameStarter, so it must
 * sit on that object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Repository : MonoBehaviour {

	public Transform branchPrefab; //holder
	public Transform mainCamera;
	public Transform pillarBlock;
	public Transform BlastObject;
	public Transform BackgroundWallpaper;
	public Transform grass;
	public Transform lockIcon;
	public Transform swoosh;
	public Transform helperSprite;
	public Transform helperCollider;

	public Transform[] players;
	public Transform[] branches;

	public GameGUI guiClass;
	
	public AudioClip[] chopAudioClips;
	public AudioClip[] deathAudioClips;
	public AudioClip hitAudioClip;
	public AudioClip unlockAudioClip;


	/// <summary>
	/// guiClass must be found before SetupScene, which calls into it, so the Canvas object must
	/// carry a GameGUI.
	/// </summary>
	void Awake(){
		guiClass = GameObject.Find ("Canvas").GetComponent<GameGUI>();
		SetupScene();
	}

	/// <summary>
	/// GameManagerAwake comes first because the show methods need repo and the start positions it
	/// computes. RetrieveHighScores comes before CheckUnlockables, which sets the lock from the
	/// high score.
	/// </summary>
	void SetupScene () {
		Singleton<GameManager>.Instance.GameManagerAwake();
		
		Singleton<GameManager>.Instance.gameState = GameManager.GameState.menu;
		Singleton<GameManager>.Instance.gameMode = GameManager.GameMode.classic;
		Singleton<GameManager>.Instance.help = true;
		
		// ShowPlayer must come before ShowHelp or PutHelperCollider can run, since both use
		// playerInstance.
		Singleton<GameManager>.Instance.ShowPlayer();
		Singleton<GameManager>.Instance.ShowPillar();
		Singleton<GameManager>.Instance.PutBlastObject();
		Singleton<GameManager>.Instance.PutSwooshObject();
		Singleton<GameManager>.Instance.ShowGrass();
		Singleton<GameManager>.Instance.ResetAdIterator();
		
		guiClass.GUISetActive (true);
		Singleton<GameManager>.Instance.RetrieveHighScores();
		Singleton<GameManager>.Instance.CheckUnlockables();
		guiClass.UpdateScoresGUI();
		guiClass.AnimateGUIFront();
	}
	
	/// <summary>
	/// Lets GameManager refresh the level display on each level-up.
	/// </summary>
	public void ReachUpdateCurrentLevelGUIMethod(){
		guiClass.UpdateCurrentLevelGUIMethod();
	}
}
