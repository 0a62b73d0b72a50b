/*
 * Drives the menu and the in-game HUD: each frame it mirrors the game manager's meter scales and
 * score while playing, and it hides the HUD in the menu. Menu panels slide in from the screen
 * sides on game over and slide out on play. The buttonsAccess flag gates the menu buttons until
 * the slide-in finishes. PlayButton prepares a new round through the game manager before switching
 * the state to game, and the other buttons toggle mute, help, game mode and character, or open a
 * share page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameGUI : MonoBehaviour
{
	public RectTransform panel1;

	public RectTransform meter;
	public RectTransform meterBG;
	public RectTransform levelMeter;

	public RectTransform  classicRT;
	public RectTransform practiceRT;

	public RectTransform pressedClassicButtonRT;
	public RectTransform pressedPracticeButtonRT;

	/// <summary>
	/// Panels in flyingRightGUI start at x -1100 and fly right to 0, and panels in flyingLeftGUI
	/// start at +1100 and fly left; each returns the way it came.
	/// </summary>
	public RectTransform[] flyingLeftGUI;
	public RectTransform[] flyingRightGUI;

	public Sprite helpON;
	public Sprite helpOFF;

	public Sprite muteOn;
	public Sprite muteOff;

	public Text currentScoreText;
	public Text currentLevelText;
	public Text currentLevelNumber;

	public Text highScoreText;
	public Text gameScoreText;

	private Vector3 originalPos;
	private Vector3 leftPos;
	private Vector3 rightPos;

	/// <summary>
	/// Selected character index, cycled between 0 and 1 by CycleCharacters.
	/// </summary>
	private int cIndex;

	/// <summary>
	/// Cleared when play starts or the menu leaves the screen, and set again when a left-flying
	/// panel reaches its place.
	/// </summary>
	[SerializeField] private bool buttonsAccess;

	public AudioSource bgAudioSource;
	public AudioSource playAudioSource;
	public AudioSource chacSelectionAudioSource;
	public AudioSource facebookAudioSource;
	public AudioSource twitterAudioSource;
	public AudioSource muteAudioSource;
	public AudioSource gameModeAudioSource;
	public AudioSource helperAudioSource;

	public AudioClip playAudioClip;
	public AudioClip rejectAudioClip;

	public Button musicButton;

	public string tweetMessage;

	void Start ()
	{
		buttonsAccess = true;
		cIndex = 0;
	}

	void Update ()
	{
		switch(Singleton<GameManager>.Instance.gameState)
		{
		case GameManager.GameState.game:
			RunGameGUI();
			UpdateCurrentScoreGUI();
			break;
		case GameManager.GameState.menu:
			HideGameGUI();
			break;
		}
	}

	void InitializeGameGUI()
	{
		if(Singleton<GameManager>.Instance.gameMode == GameManager.GameMode.classic)
		{
			meter.gameObject.SetActive(true);
			meterBG.gameObject.SetActive(true);
			levelMeter.gameObject.SetActive(true);
		}

		currentScoreText.gameObject.SetActive(true);
	}

	void HideGameGUI()
	{
		meter.gameObject.SetActive(false);
		currentScoreText.gameObject.SetActive(false);
		currentLevelText.gameObject.SetActive(false);
		meterBG.gameObject.SetActive(false);
		levelMeter.gameObject.SetActive(false);
	}

	void RunGameGUI()
	{
		// Only the x scale follows the manager's value, so the meter stretches horizontally while
		// keeping its height.
		Vector3 newScale = new Vector3(Singleton<GameManager>.Instance.currentMeterScale, meter.localScale.y, meter.localScale.z);
		meter.localScale = newScale;

		Vector3 newLevelScale = new Vector3(Singleton<GameManager>.Instance.currentlevelMeterScale, levelMeter.localScale.y, levelMeter.localScale.z);
		levelMeter.localScale = newLevelScale;
	}

	void UpdateCurrentScoreGUI()
	{
		currentScoreText.text = Singleton<GameManager>.Instance.currentScore.ToString();
	}

	public void UpdateCurrentLevelGUIMethod()
	{
		StartCoroutine(UpdateCurrentLevelGUI());
	}

	public IEnumerator UpdateCurrentLevelGUI()
	{
		currentLevelText.gameObject.SetActive(true);

		string updateLevelGUI = "level ";
		currentLevelText.text = updateLevelGUI;

		currentLevelNumber.text = Singleton<GameManager>.Instance.currentLevel.ToString();

		// The level label shows for two seconds; the number text is only updated here.
		yield return new WaitForSeconds(2);

		currentLevelText.gameObject.SetActive(false);
	}

	public void AnimateMeter(bool input)
	{
		if(input)
		{
			meter.GetComponent<Image>().color = Color.white;
		}
		else
		{
			meter.GetComponent<Image>().color = Color.red;
		}
	}

	public void AnimateGUIFront()
	{
		foreach(RectTransform g in flyingRightGUI)
		{
			leftPos = new Vector3(-1100f, g.localPosition.y, g.localPosition.z);
			g.localPosition = leftPos;
			StartCoroutine(FlyFrontGUI(g, true));
		}

		foreach(RectTransform g in flyingLeftGUI)
		{
			rightPos = new Vector3(1100f, g.localPosition.y, g.localPosition.z);
			g.localPosition = rightPos;
			StartCoroutine(FlyFrontGUI(g, false));
		}
	}

	public IEnumerator FlyFrontGUI(RectTransform guiTransform, bool flyRight)
	{
		if(flyRight)
		{
			while(true)
			{
				// Moves 50 units per frame, so from -1100 it reaches 0 in 22 frames; after that
				// the loop keeps yielding instead of ending.
				if(guiTransform.localPosition.x < 0f)
				{
					float newXPos = guiTransform.localPosition.x + 50f;
					Vector3 newPos = new Vector3(newXPos, guiTransform.localPosition.y, guiTransform.localPosition.z);
					guiTransform.localPosition = newPos;
					yield return 0;
				}
				else
				{
					yield return 0;
				}
			}
		}

		else
		{
			while(true)
			{
				if(guiTransform.localPosition.x > 0f)
				{
					float newXPos = guiTransform.localPosition.x - 50f;
					Vector3 newPos = new Vector3(newXPos, guiTransform.localPosition.y, guiTransform.localPosition.z);
					guiTransform.localPosition = newPos;
					yield return 0;
				}
				else
				{
					// Buttons reopen only once a left-flying panel has arrived at x 0, that is,
					// when the menu has fully slid in.
					buttonsAccess = true;
					yield return 0;
				}
			}
		}
	}

	public void AnimateGUIBack()
	{
		foreach(RectTransform g in flyingRightGUI)
		{
			StartCoroutine(FlyBackGUI(g, true));
		}
		
		foreach(RectTransform g in flyingLeftGUI)
		{
			StartCoroutine(FlyBackGUI(g, false));
		}
	}

	public IEnumerator FlyBackGUI(RectTransform guiTransform, bool flyRight)
	{
		if(flyRight)
		{
			while(true)
			{
				if(guiTransform.localPosition.x > -1100f)
				{
					float newXPos = guiTransform.localPosition.x - 50f;
					Vector3 newPos = new Vector3(newXPos, guiTransform.localPosition.y, guiTransform.localPosition.z);
					guiTransform.localPosition = newPos;
					yield return 0;
				}

				else
				{
					yield return 0;
				}
			}
		}

		else
		{
			while(true)
			{
				if(guiTransform.localPosition.x < 1100f)
				{
					float newXPos = guiTransform.localPosition.x + 50f;
					Vector3 newPos = new Vector3(newXPos, guiTransform.localPosition.y, guiTransform.localPosition.z);
					guiTransform.localPosition = newPos;
					yield return 0;
				}
				else
				{
					// A left-flying panel at 1100 means the menu is off-screen, so the buttons
					// lock and the panel root is hidden.
					buttonsAccess = false;
					GUISetActive(false);
					yield return 0;
				}
			}
		}
	}

	public void GUISetActive(bool active)
	{
		panel1.gameObject.SetActive(active);
	}

	public void GameOverGUI()
	{
		// Stops the slide-out coroutines, which never end on their own and would otherwise keep
		// hiding the panel and clearing buttonsAccess.
		StopAllCoroutines();
		GUISetActive(true);
		StartCoroutine(WaitaBitAndFlyFrontGUI());
	}

	IEnumerator WaitaBitAndFlyFrontGUI()
	{
		// Waits 1.2 seconds before flying the menu in, then 0.3 more before showing an ad if the
		// manager asks for one.
		yield return new WaitForSeconds(1.2f);
		AnimateGUIFront();
		yield return new WaitForSeconds(0.3f);
		
		if(Singleton<GameManager>.Instance.showAd == true)
		{
			Singleton<GameManager>.Instance.ShowAd();
		}
	}

	public void UpdateScoresGUI()
	{
		highScoreText.text = Singleton<GameManager>.Instance.highScore.ToString();
		gameScoreText.text = Singleton<GameManager>.Instance.currentScore.ToString();
	}

	public void SwapSprite(Image imageComponent, Sprite sprite)
	{
		imageComponent.sprite = sprite;
	}

	public void PlayButton()
	{
		if(buttonsAccess == true && Singleton<GameManager>.Instance.canPlay == true)
		{
			// Locks the buttons at once, so repeated taps during the slide-out cannot start a
			// second round.
			buttonsAccess = false;

			if(Singleton<GameManager>.Instance.muteAllAudio == false)
			{
				playAudioSource.clip = playAudioClip;
				playAudioSource.Play();
			}

			// Rebuilds the selected character with the same indices CycleCharacters uses: axeDude
			// is 0 and punchDude is 1.
			switch(Singleton<GameManager>.Instance.characterType)
			{
			case GameManager.Character.axeDude:
				Singleton<GameManager>.Instance.ReplaceCharacter(0);
				break;

			case GameManager.Character.punchDude:
				Singleton<GameManager>.Instance.ReplaceCharacter(1);
				break;
			}

			// Player and settings are set up before the branches and pillar are cleared and
			// rebuilt; the state switches to game only after this, so Update then draws the HUD
			// over a prepared round.
			Singleton<GameManager>.Instance.AssignPlayerBeforePlay();
			Singleton<GameManager>.Instance.InitializeGameSettings();
			Singleton<GameManager>.Instance.ClearExistingBranches();
			Singleton<GameManager>.Instance.ClearExistingPillar();
			Singleton<GameManager>.Instance.ShowPillar();

			Singleton<GameManager>.Instance.gameState = GameManager.GameState.game;
			
			InitializeGameGUI();
			// Ends the endless fly-in coroutines, which would otherwise push the panels back while
			// AnimateGUIBack slides them out.
			StopAllCoroutines();
			AnimateGUIBack();
		}

		else
		{
			if(Singleton<GameManager>.Instance.muteAllAudio == false)
			{
				playAudioSource.clip = rejectAudioClip;
				playAudioSource.Play();
			}
		}
	}

	public void SelectionButton()
	{
		if(buttonsAccess == true)
		{
			if(Singleton<GameManager>.Instance.muteAllAudio == false)
			{
				chacSelectionAudioSource.Play();
			}

			Singleton<GameManager>.Instance.PlaySwooshAnimation();
			Singleton<GameManager>.Instance.ClearExistingBranches();
			Singleton<GameManager>.Instance.ClearExistingPillar();
			Singleton<GameManager>.Instance.ShowPillar();
			CycleCharacters();
		}
	}

	public void CycleCharacters()
	{
		cIndex++;

		// With two characters the index wraps 0, 1, 0: from 1 it becomes 2 and resets to 0.
		if(cIndex > 1)
		{
			cIndex = 0;
		}

		Singleton<GameManager>.Instance.ReplaceCharacter(cIndex);
	}

	public void PauseMusic()
	{
		if(buttonsAccess == true)
		{
			muteAudioSource.Play();

			// The background source's playing state decides the toggle: if playing it pauses and
			// sets muteAllAudio, which silences the other sounds; if paused it resumes and clears
			// the flag.
			if(bgAudioSource.isPlaying)
			{
				SwapSprite(muteAudioSource.transform.GetComponent<Image>(), muteOn);

				bgAudioSource.Pause();
				Singleton<GameManager>.Instance.muteAllAudio = true;
			}
			else
			{
				SwapSprite(muteAudioSource.transform.GetComponent<Image>(), muteOff);

				bgAudioSource.UnPause();
				Singleton<GameManager>.Instance.muteAllAudio = false;
			}
		}
	}

	public void TweetIt()
	{
		if(buttonsAccess == true)
		{
			if(Singleton<GameManager>.Instance.muteAllAudio == false)
			{
				twitterAudioSource.Play();
			}

			// Builds share text that includes the current high score and opens it in the browser
			// as a tweet page.
			tweetMessage = "super addicting game." + "Try beating my high score in Castle Crush (on Android Play Store). It's " + Singleton<GameManager>.Instance.highScore + "." + "Good Luck.";
			Application.OpenURL("https://twitter.com/intent/tweet?text=" + tweetMessage + "&amp;lang=eng");
		}
	}

	public void ClassicButton()
	{
		if(buttonsAccess == true)
		{
			if(Singleton<GameManager>.Instance.muteAllAudio == false)
			{
				gameModeAudioSource.Play();
			}

			// Only the chosen mode's pressed image is shown; InitializeGameGUI reads the mode at
			// the next Play to decide whether the meters appear.
			pressedClassicButtonRT.gameObject.SetActive(true);
			pressedPracticeButtonRT.gameObject.SetActive(false);
			Singleton<GameManager>.Instance.gameMode = GameManager.GameMode.classic;
		}
	}

	public void PracticeButton()
	{
		if(buttonsAccess == true)
		{
			if(Singleton<GameManager>.Instance.muteAllAudio == false)
			{
				gameModeAudioSource.Play();
			}

			pressedClassicButtonRT.gameObject.SetActive(false);
			pressedPracticeButtonRT.gameObject.SetActive(true);
			Singleton<GameManager>.Instance.gameMode = GameManager.GameMode.practice;
		}
	}

	public void HelpButton()
	{
		if(buttonsAccess == true)
		{
			if(Singleton<GameManager>.Instance.muteAllAudio == false)
			{
				helperAudioSource.Play();
			}

			// Each press flips help: on shows the helper sprite through the manager, off deletes
			// it, and the button image changes to match.
			Singleton<GameManager>.Instance.help = !Singleton<GameManager>.Instance.help;

			if(Singleton<GameManager>.Instance.help == true)
			{
				SwapSprite(helperAudioSource.transform.GetComponent<Image>(), helpON);

				Singleton<GameManager>.Instance.ShowHelp();
			}
			else
			{
				SwapSprite(helperAudioSource.transform.GetComponent<Image>(), helpOFF);

				Singleton<GameManager>.Instance.DeleteHelperSprite();
			}
		}
	}
}
