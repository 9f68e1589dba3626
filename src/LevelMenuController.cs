/*
 * Runs the level-selection map screen. Awake marks the game as in-game, reads the unlocked-level
 * count from PlayerPrefs to pick the map sprite and enable map buttons, then activates Google Play
 * Games and sets the login and highscore buttons from the sign-in state. Popups open through
 * showPopup, which disables the shared buttons, and close through activateEverything, which
 * re-enables them and re-reads the sign-in state. Because activateEverything turns signOutCheck
 * back on, each close path hides it again afterwards. Leaving the screen runs a coroutine that may
 * wait, unpauses the GameManager and loads a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using MoreMountains.Tools;
using UnityEngine.SocialPlatforms;
using MoreMountains.CorgiEngine;

public class LevelMenuController : MonoBehaviour 
{
	public Fading levelMapFader;

	public GameObject googleLogin;
	public GameObject gamecenterLogin;
	/// <summary>
	/// Sign-out confirmation popup. showPopup hides it, activateEverything shows it, and the close
	/// handlers hide it again after calling activateEverything.
	/// </summary>
	public GameObject signOutCheck;
	public GameObject googleHighscore;
	/// <summary>
	/// Optional overlay behind popups; every use checks it for null first.
	/// </summary>
	public GameObject DarkeningScreen;
	public GameObject vinylPanel;
	public GameObject vinylPanelButton;
	public Button backButton;
	public Button startButton;

	public GameObject bronzeStar;
	public GameObject silverStar;
	public GameObject goldStar;

	public BackgroundMusic backgroundMusicController;
	public LevelMapCharacter levelSelectionMapCharacter;

	public Canvas canvas;
	public Image mapImage;

	/// <summary>
	/// Map images, one per unlocked-level count from 1 to 10; refreshLevelProgress picks the entry
	/// matching the stored count.
	/// </summary>
	public Sprite level1unlockedSprite;
	public Sprite level2unlockedSprite;
	public Sprite level3unlockedSprite;
	public Sprite level4unlockedSprite;
	public Sprite level5unlockedSprite;
	public Sprite level6unlockedSprite;
	public Sprite level7unlockedSprite;
	public Sprite level8unlockedSprite;
	public Sprite level9unlockedSprite;
	public Sprite level10unlockedSprite;

	/// <summary>
	/// English variants, used only when the stored CurrentLanguage is exactly "EN".
	/// </summary>
	public Sprite level1unlockedSprite_english;
	public Sprite level2unlockedSprite_english;
	public Sprite level3unlockedSprite_english;
	public Sprite level4unlockedSprite_english;
	public Sprite level5unlockedSprite_english;
	public Sprite level6unlockedSprite_english;
	public Sprite level7unlockedSprite_english;
	public Sprite level8unlockedSprite_english;
	public Sprite level9unlockedSprite_english;
	public Sprite level10unlockedSprite_english;

	/// <summary>
	/// refreshLevelProgress toggles each Button component's enabled flag, not its interactable
	/// flag, so locked buttons stay visible but do not respond.
	/// </summary>
	public Button level1MapButton;
	public Button level2MapButton;
	public Button level3MapButton;
	public Button level4MapButton;
	public Button level5MapButton;
	public Button level6MapButton;
	public Button level7MapButton;
	public Button level8MapButton;
	public Button level9MapButton;
	public Button level10MapButton;

	/// <summary>
	/// Cached in Awake and used only there, to set IsIngame.
	/// </summary>
	private GameManager gameManager;

	// Use this for initialization
	public void Awake () 
	{
		// Level progress is refreshed before any Play Games setup, so the map and buttons are
		// correct even if the platform calls fail.
		gameManager = GameManager.Instance;
		gameManager.IsIngame = true;
		refreshLevelProgress();

		// Registers Play Games as Social.Active, which the cast in Logout and the Social
		// leaderboard and achievement calls depend on.
		PlayGamesPlatform.Activate();
		// Default state before sign-in is known: login is clickable and highscore is visible but
		// greyed out.
		googleLogin.SetActive (true);
		googleLogin.GetComponent<Button> ().interactable = true;
		googleHighscore.SetActive(true);
		googleHighscore.GetComponent<Button>().interactable = false;

		gamecenterLogin.SetActive(false);

		// If a session already exists, the two buttons swap their interactable states.
		if(PlayGamesPlatform.Instance.localUser.authenticated)
		{
			googleLogin.GetComponent<Button> ().interactable = false;
			googleHighscore.GetComponent<Button>().interactable = true;
		}
	}

	public void handleLoginButton()
	{
		// Skips authentication when a user is already signed in, leaving the buttons as they are.
		if (Social.localUser.authenticated)
		{
			return;
		}

		// The callback sets the buttons from the result: on success highscore turns on and login
		// turns off, on failure the reverse.
		PlayGamesPlatform.Instance.Authenticate((bool success) =>
			{
				if (success)
				{
					googleHighscore.GetComponent<Button>().interactable = true;
					googleLogin.GetComponent<Button>().interactable = false;
				} 
				else 
				{
					googleHighscore.GetComponent<Button>().interactable = false;
					googleLogin.GetComponent<Button>().interactable = true;
				}
			}, false);
	}

	/// <summary>
	/// When the app resumes (pause is false), the map character's position is set up again.
	/// Fullscreen is forced on both pause and resume.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(pause == false)
			levelSelectionMapCharacter.reInitializePosition();
		
		Screen.fullScreen = true;
	}

	/// <summary>
	/// Same as OnApplicationPause, but the character is re-placed when focus is gained.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if(focus == true)
			levelSelectionMapCharacter.reInitializePosition();
		
		Screen.fullScreen = true;
	}

	/// <summary>
	/// Seeds the count with 1 on first run, then enables map buttons 1 to N, where N is the stored
	/// count. For example, a stored 3 selects the level-3 sprite and enables buttons 1 to 3, with 4
	/// to 10 disabled. A count outside 1 to 10 matches no case, so the sprite and buttons keep
	/// their previous state.
	/// </summary>
	public void refreshLevelProgress()
	{
		if (!PlayerPrefs.HasKey("levelsUnlocked")) 
		{
			PlayerPrefs.SetInt("levelsUnlocked", 1);
		}

		switch(PlayerPrefs.GetInt("levelsUnlocked"))
		{
		case 1:
		{
			// A missing CurrentLanguage key reads as an empty string. That, or any value other
			// than "EN", selects the non-English sprite.
			if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
				mapImage.sprite = level1unlockedSprite_english;
			else
				mapImage.sprite = level1unlockedSprite;
			
			level1MapButton.enabled = true;
			level2MapButton.enabled = false;
			level3MapButton.enabled = false;
			level4MapButton.enabled = false;
			level5MapButton.enabled = false;
			level6MapButton.enabled = false;
			level7MapButton.enabled = false;
			level8MapButton.enabled = false;
			level9MapButton.enabled = false;
			level10MapButton.enabled = false;
			break;
		}
		case 2:
		{
			if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
				mapImage.sprite = level2unlockedSprite_english;
			else
				mapImage.sprite = level2unlockedSprite;

			level1MapButton.enabled = true;
			level2MapButton.enabled = true;
			level3MapButton.enabled = false;
			level4MapButton.enabled = false;
			level5MapButton.enabled = false;
			level6MapButton.enabled = false;
			level7MapButton.enabled = false;
			level8MapButton.enabled = false;
			level9MapButton.enabled = false;
			level10MapButton.enabled = false;
			break;
		}
		case 3:
		{
			if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
				mapImage.sprite = level3unlockedSprite_english;
			else
				mapImage.sprite = level3unlockedSprite;

			level1MapButton.enabled = true;
			level2MapButton.enabled = true;
			level3MapButton.enabled = true;
			level4MapButton.enabled = false;
			level5MapButton.enabled = false;
			level6MapButton.enabled = false;
			level7MapButton.enabled = false;
			level8MapButton.enabled = false;
			level9MapButton.enabled = false;
			level10MapButton.enabled = false;

			break;
		}
		case 4:
		{
			if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
				mapImage.sprite = level4unlockedSprite_english;
			else
				mapImage.sprite = level4unlockedSprite;

			level1MapButton.enabled = true;
			level2MapButton.enabled = true;
			level3MapButton.enabled = true;
			level4MapButton.enabled = true;
			level5MapButton.enabled = false;
			level6MapButton.enabled = false;
			level7MapButton.enabled = false;
			level8MapButton.enabled = false;
			level9MapButton.enabled = false;
			level10MapButton.enabled = false;
			break;
		}
		case 5:
		{
			if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
				mapImage.sprite = level5unlockedSprite_english;
			else
				mapImage.sprite = level5unlockedSprite;

			level1MapButton.enabled = true;
			level2MapButton.enabled = true;
			level3MapButton.enabled = true;
			level4MapButton.enabled = true;
			level5MapButton.enabled = true;
			level6MapButton.enabled = false;
			level7MapButton.enabled = false;
			level8MapButton.enabled = false;
			level9MapButton.enabled = false;
			level10MapButton.enabled = false;
			break;
		}
		case 6:
		{
			if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
				mapImage.sprite = level6unlockedSprite_english;
			else
				mapImage.sprite = level6unlockedSprite;

			level1MapButton.enabled = true;
			level2MapButton.enabled = true;
			level3MapButton.enabled = true;
			level4MapButton.enabled = true;
			level5MapButton.enabled = true;
			level6MapButton.enabled = true;
			level7MapButton.enabled = false;
			level8MapButton.enabled = false;
			level9MapButton.enabled = false;
			level10MapButton.enabled = false;
			break;
		}
		case 7:
		{
			if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
				mapImage.sprite = level7unlockedSprite_english;
			else
				mapImage.sprite = level7unlockedSprite;

			level1MapButton.enabled = true;
			level2MapButton.enabled = true;
			level3MapButton.enabled = true;
			level4MapButton.enabled = true;
			level5MapButton.enabled = true;
			level6MapButton.enabled = true;
			level7MapButton.enabled = true;
			level8MapButton.enabled = false;
			level9MapButton.enabled = false;
			level10MapButton.enabled = false;
			break;
		}
		case 8:
		{
			if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
				mapImage.sprite = level8unlockedSprite_english;
			else
				mapImage.sprite = level8unlockedSprite;

			level1MapButton.enabled = true;
			level2MapButton.enabled = true;
			level3MapButton.enabled = true;
			level4MapButton.enabled = true;
			level5MapButton.enabled = true;
			level6MapButton.enabled = true;
			level7MapButton.enabled = true;
			level8MapButton.enabled = true;
			level9MapButton.enabled = false;
			level10MapButton.enabled = false;
			break;
		}
		case 9:
		{
			if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
				mapImage.sprite = level9unlockedSprite_english;
			else
				mapImage.sprite = level9unlockedSprite;

			level1MapButton.enabled = true;
			level2MapButton.enabled = true;
			level3MapButton.enabled = true;
			level4MapButton.enabled = true;
			level5MapButton.enabled = true;
			level6MapButton.enabled = true;
			level7MapButton.enabled = true;
			level8MapButton.enabled = true;
			level9MapButton.enabled = true;
			level10MapButton.enabled = false;
			break;
		}
		case 10:
		{
			if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
				mapImage.sprite = level10unlockedSprite_english;
			else
				mapImage.sprite = level10unlockedSprite;

			level1MapButton.enabled = true;
			level2MapButton.enabled = true;
			level3MapButton.enabled = true;
			level4MapButton.enabled = true;
			level5MapButton.enabled = true;
			level6MapButton.enabled = true;
			level7MapButton.enabled = true;
			level8MapButton.enabled = true;
			level9MapButton.enabled = true;
			level10MapButton.enabled = true;
			break;
		}
		}
		
	}

	/// <summary>
	/// Each star is shown or hidden on its own flag, so any mix of the three stars is possible.
	/// </summary>
	public void setStars(bool bronze, bool silver, bool gold)
	{
		bronzeStar.SetActive (bronze);
		silverStar.SetActive (silver);
		goldStar.SetActive (gold);
	}

	public void askForGoogleLogout()
	{
		if (DarkeningScreen != null)
			DarkeningScreen.SetActive (true);

		// showPopup first hides signOutCheck and then activates the popup passed in, so passing
		// signOutCheck itself leaves it visible.
		showPopup (signOutCheck);
	}

	public void cancelGoogleSignout()
	{
		// This must run before the hide on the next line, because activateEverything turns
		// signOutCheck back on.
		activateEverything ();

		signOutCheck.SetActive (false);
	}

	/// <summary>
	/// Reverses showPopup: it removes the overlay and restores the back, start and vinyl buttons.
	/// The login and highscore buttons are set from the current sign-in state rather than restored
	/// blindly.
	/// </summary>
	public void activateEverything()
	{
		if (DarkeningScreen != null)
			DarkeningScreen.SetActive (false);

		if (googleLogin != null)
		if (googleLogin.activeSelf)
			googleLogin.GetComponent<Button> ().interactable = true;
		
		// This branch overrides the interactable flag set just above. Signed in means login off
		// and highscore on; otherwise the reverse.
		if(PlayGamesPlatform.Instance.localUser.authenticated)
		{
			googleLogin.GetComponent<Button> ().interactable = false;
			googleHighscore.GetComponent<Button>().interactable = true;
		}
		else
		{
			googleHighscore.GetComponent<Button>().interactable = false;
			googleLogin.GetComponent<Button> ().interactable = true;
		}

		if (signOutCheck != null)
			signOutCheck.SetActive (true);

		if(backButton != null)
			backButton.GetComponent<Button> ().interactable = true;

		if(startButton != null)
			startButton.GetComponent<Button> ().interactable = true;
		
		if(vinylPanelButton != null)
			vinylPanelButton.GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// Locks every shared button and hides signOutCheck, then activates the requested popup last,
	/// so the popup wins even when it is signOutCheck.
	/// </summary>
	public void showPopup(GameObject popup)
	{
		if (googleLogin != null)
			if (googleLogin.activeSelf)
				googleLogin.GetComponent<Button> ().interactable = false;
		
		if (gamecenterLogin != null)
			if (gamecenterLogin.activeSelf)
				gamecenterLogin.GetComponent<Button> ().interactable = false;

		if (signOutCheck != null)
			signOutCheck.SetActive (false);

		if (googleHighscore != null)
			if (googleHighscore.activeSelf)
				googleHighscore.GetComponent<Button>().interactable = false;

		if(backButton != null)
			backButton.GetComponent<Button> ().interactable = false;

		if(startButton != null)
			startButton.GetComponent<Button> ().interactable = false;

		if(vinylPanelButton != null)
			vinylPanelButton.GetComponent<Button>().interactable = false;

		popup.SetActive (true);
	}

	/// <summary>
	/// The cast requires Social.Active to be the Play Games platform, which Awake sets up. After
	/// sign-out, activateEverything reads the now signed-out state, and the confirmation popup is
	/// hidden last because activateEverything reopens it.
	/// </summary>
	public void Logout()
	{
		((PlayGamesPlatform)Social.Active).SignOut();

		googleHighscore.GetComponent<Button>().interactable = false;
		activateEverything ();
		signOutCheck.SetActive (false);
	}

	/// <summary>
	/// Does nothing when no vinyl panel is assigned. Otherwise it hides the map character so it
	/// does not show over the panel.
	/// </summary>
	public void showVinylPanel()
	{
		if (vinylPanel != null) 
		{
			if (DarkeningScreen != null)
				DarkeningScreen.SetActive (true);
			
			if(levelSelectionMapCharacter != null)
				levelSelectionMapCharacter.gameObject.SetActive(false);
			
			showPopup (vinylPanel);
		}
	}

	/// <summary>
	/// Puts back what showVinylPanel changed, closes the panel and signOutCheck, and restarts the
	/// background music from the music controller.
	/// </summary>
	public void onVinylPanelClose()
	{
		levelSelectionMapCharacter.gameObject.SetActive(true);

		activateEverything ();
		vinylPanel.SetActive (false);
		signOutCheck.SetActive (false);

		backgroundMusicController.Restart ();
	}

	/// <summary>
	/// Shows the leaderboard UI of whichever platform Activate registered.
	/// </summary>
	public void showLeaderboards()
	{
		Social.ShowLeaderboardUI();
	}

	public void showAchievments()
	{
		Social.ShowAchievementsUI();
	}

	public void loadMenuScreen()
	{
		StartCoroutine(GotoLevelCo("MenuScreen"));
	}

	/// <summary>
	/// Protected and virtual, so subclasses can change how a scene is left.
	/// </summary>
	protected virtual IEnumerator GotoLevelCo(string levelName)
	{
		// WaitForSeconds runs on scaled time, so at timeScale 0 it would never finish. The
		// one-second delay is therefore skipped while paused.
		if (Time.timeScale > 0.0f)
		{
			yield return new WaitForSeconds(1.0f);
		}

		GameManager.Instance.UnPause();
		// A null or empty name falls back to the StartScreen scene instead of loading nothing.
		if (string.IsNullOrEmpty(levelName))
		{
			LoadingSceneManager.LoadScene("StartScreen");
		}
		else
		{
			LoadingSceneManager.LoadScene(levelName);
		}
	}
}
