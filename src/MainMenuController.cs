using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.MMInterface;
using MoreMountains.CorgiEngine;
/// <summary>
/// Popups go through showPopup, which locks every menu button; activateEverything unlocks them
/// again and rebuilds the login and highscore state from the current sign-in.
/// </summary>
public class MainMenuController : MonoBehaviour {

	/// <summary>
	/// Google Play Login GameObject which calls an event on click
	/// </summary>
	public GameObject googleLogin;

	/// <summary>
	/// Gamecenter Login GameObject which calls an event on click
	/// </summary>
	public GameObject gamecenterLogin;

	/// <summary>
	/// The google sign out check. This panel show a popup windows to ask if the user really wants to sign out
	/// </summary>
	public GameObject signOutCheck;

	/// <summary>
	/// The GameObject for highscore. Which automatically gets activated/deactivated depending on your google/gamecenter login.
	/// </summary>
	public GameObject highscore;

	/// <summary>
	/// The darkening screen. Each time you open up a popup this gets activated to darken the scene a little bit to indicate a closed main menu.
	/// </summary>
	public GameObject DarkeningScreen;

	/// <summary>
	/// The credits button, deactivate when a popup gets activated, so the user can't click buttons twice
	/// </summary>
	public Button creditsButton;

	/// <summary>
	/// The start button, deactivate when a popup gets activated, so the user can't click buttons twice
	/// </summary>
	public Button startButton;

	/// <summary>
	/// The Facebook button, deactivate when a popup gets activated, so the user can't click buttons twice
	/// </summary>
	public Button facebookButton;

	/// <summary>
	/// The shop panel.
	/// </summary>
	public GameObject shopPanel;

	/// <summary>
	/// The shop panel button.
	/// </summary>
	public GameObject shopPanelButton;

	/// <summary>
	/// The animation to show if the user has startet the game for the first time.
	/// </summary>
	public GameObject firstStartInfoPanel;

	/// <summary>
	/// The privacy policy panel.
	/// </summary>
	public GameObject privacyPolicyPanel;

    /// <summary>
    /// Play Games is activated before any Social call, so Social.Active is the Play Games platform.
    /// Logout casts to it and the leaderboard and achievement calls go through it.
    /// </summary>
    public void Awake()
    {
        //
        //Setting up the game services
        //
        GooglePlayGames.PlayGamesPlatform.Activate();
        

        //disable some components
        googleLogin.SetActive(true);
        googleLogin.GetComponent<Button>().interactable = true;
        highscore.SetActive(true);
        // The highscore button stays visible but locked until a sign-in succeeds.
        highscore.GetComponent<Button>().interactable = false;
        gamecenterLogin.SetActive(false);

        //check if the user is already logged in
        if (GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated == true)
        {        	
            // An already signed-in user gets the reverse state: highscore usable, login locked.
            highscore.GetComponent<Button>().interactable = true;
            googleLogin.GetComponent<Button>().interactable = false;
        }
    }

	/// <summary>
	/// Handles the login button.
	/// </summary>
    public void handleLoginButton()
    {
        // authenticate user:
        if(Social.localUser.authenticated == true){
            //we are already logged in
        }else{
            // The callback sets both buttons in each branch, so a failed attempt leaves login
            // clickable for a retry.
            GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) =>
        {
            if (success)
            {
                //
                //Success
                //
                highscore.GetComponent<Button>().interactable = true;
                googleLogin.GetComponent<Button>().interactable = false;
            }
            else
            {					
                //
                //Failed
                //
                highscore.GetComponent<Button>().interactable = false;
                googleLogin.GetComponent<Button>().interactable = true;
            }
        }, false);
        }
    }

	/// <summary>
	/// Asks for google logout, open up the signOutCheck GameObject and darken the scene
	/// </summary>
    public void askForGoogleLogout(){
    	if(DarkeningScreen != null){
    		DarkeningScreen.SetActive(true);
    	}
        // showPopup hides signOutCheck before it activates the popup, so passing signOutCheck
        // itself still leaves it shown.
        showPopup(signOutCheck);
    }

	/// <summary>
	/// Cancels the google signout. Activates all buttons and disables popup menus
	/// </summary>
	public void cancelGoogleSignout(){
		activateEverything();
		// This must come after activateEverything, which turns signOutCheck back on.
		signOutCheck.SetActive(false);
	}

	/// <summary>
	/// Activates all buttons.
	/// </summary>
    public void activateEverything(){
    	if(DarkeningScreen != null){
    		DarkeningScreen.SetActive(false);
    	}
    	// Login is re-enabled only when it is shown. The sign-in check below runs later so that it
    	// can lock login again for a signed-in user.
    	if(googleLogin != null && googleLogin.activeSelf){
    		googleLogin.GetComponent<Button>().interactable = true;
    	}

    	if(GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated == true){
    		highscore.GetComponent<Button>().interactable = true;
    		googleLogin.GetComponent<Button>().interactable = false;
    	}else{
    		highscore.GetComponent<Button>().interactable = false;
    	}
    	// This turns the sign-out popup on, so every caller hides signOutCheck again afterwards.
    	if(signOutCheck != null){
    		signOutCheck.SetActive(true);
    	}
    	if(creditsButton != null){
    		creditsButton.GetComponent<Button>().interactable = true;
    	}
    	if(startButton != null){
    		startButton.GetComponent<Button>().interactable = true;
    	}
    	if(facebookButton != null){
    		facebookButton.GetComponent<Button>().interactable = true;
    	}
    	if(shopPanelButton != null){
    		shopPanelButton.GetComponent<Button>().interactable = true;
    	}

    }

	/// <summary>
	/// Opens up a popup menu (Google sign out, login method to let the user choose, shop panel.). Also disables buttons to avoid clicking twice.
	/// </summary>
	/// <param name="popup">Popup.</param>
	public void showPopup(GameObject popup){
		// Every reference here is optional except popup, which must be non-null. It is activated
		// last, after signOutCheck has been hidden.
		if(googleLogin != null && googleLogin.activeSelf){
    		googleLogin.GetComponent<Button>().interactable = false;
    	}
    	if(gamecenterLogin != null && gamecenterLogin.activeSelf){
    		gamecenterLogin.GetComponent<Button>().interactable = false;
    	}
    	if(signOutCheck != null){
    		signOutCheck.SetActive(false);
    	}
    	if(highscore != null && highscore.activeSelf){
    		highscore.GetComponent<Button>().interactable = false;
    	}
    	if(shopPanelButton != null){
    		shopPanelButton.GetComponent<Button>().interactable = false;
    	}
    	if(creditsButton != null){
    		creditsButton.GetComponent<Button>().interactable = false;
    	}
    	if(startButton != null){
    		startButton.GetComponent<Button>().interactable = false;
    	}
    	if(facebookButton != null){
    		facebookButton.GetComponent<Button>().interactable = false;
    	}
    	popup.SetActive(true);
	}

	/// <summary>
	/// Shows the shop panel.
	/// </summary>
	public void showShopPanel(){
		// With no shop panel assigned this does nothing, and the screen is not darkened.
		if(shopPanel!= null){
    		if(DarkeningScreen != null){
    			DarkeningScreen.SetActive(true);
    		}
            showPopup(shopPanel);
    	}
	}

	/// <summary>
	/// Is the callback when the user closes the shop panel
	/// </summary>
	public void onShopPanelClose(){
		activateEverything();
		// Both panels are hidden after activateEverything, which would otherwise leave
		// signOutCheck showing.
		shopPanel.SetActive(false);
		signOutCheck.SetActive(false);
	}

	/// <summary>
	/// The callback for logout event
	/// </summary>
    public void Logout()
    {
        // wenn der aufruf über if ( Social.localUser.authenticated )
        // erfoglt, dann kann es vorkommen das nur der Klick-Ton zu hören
        // ABER nicht die anderen Animation ablaufen!
        // so hingegen klappt es
        ((PlayGamesPlatform)Social.Active).SignOut();
        // activateEverything below recomputes both buttons from the sign-in state after the
        // sign-out.
        highscore.GetComponent<Button>().interactable = false;

        activateEverything();
        signOutCheck.SetActive(false);
    }

	/// <summary>
	/// Opens up the url of the developers facebook page
	/// </summary>
    public void openFacebookURL(){
        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }

	/// <summary>
	/// Opens up the url of the developers youtube page
	/// </summary>
    public void openYoutubeURL(){
        Application.OpenURL("https://www.youtube.com/channel/examplestudio");
    }

	/// <summary>
	/// Opens up the url of the developers website
	/// </summary>
    public void openFenvoVexURL(){
        Application.OpenURL("http://www.studio.example");
    }

	/// <summary>
	/// Opens up the url of the developers privacy policy page
	/// </summary>
	public void openPrivacyPolicy(){
		// Only an exact "EN" opens the English page; any other value, unset included, opens the
		// German one.
		if(PlayerPrefs.GetString("CurrentLanguage") == "DE"){
			Application.OpenURL("http://www.studio.example/data_de");
		}else if(PlayerPrefs.GetString("CurrentLanguage") == "EN"){
			Application.OpenURL("http://www.studio.example/data_en");
		}else{
			//Default Deutsch
			Application.OpenURL("http://www.studio.example/data_de");
		}
	}

	/// <summary>
	/// Shows the leaderboards via google/gamecenter
	/// </summary>
    public void showLeaderboards(){
    	Social.ShowLeaderboardUI ();
    }

	/// <summary>
	/// Shows the achievments via google/gamecenter
	/// </summary>
    public void showAchievments(){
    	Social.ShowAchievementsUI();
    }


	/// <summary>
	/// Loads the level selection via Corgi Engine.
	/// </summary>
	public void loadLevelSelection(){
		// The fade is sent only when a GUIManager exists; the scene load starts either way.
		if (GUIManager.Instance != null) {
			MoreMountains.Tools.MMEventManager.TriggerEvent (new MoreMountains.MMInterface.MMFadeOutEvent (1f));
		}
		// The coroutine waits one second, the same length as the fade.
		StartCoroutine (GotoLevelCo ("LevelSelection"));
	}

	/// <summary>
	/// Load the specified level enumerator. Taken from Corgi Engine.
	/// </summary>
	/// <param name="levelName">Level name.</param>
	protected virtual IEnumerator GotoLevelCo(string levelName)
	{

		// WaitForSeconds runs on scaled time, so with the time scale at zero it would never
		// finish; the wait is skipped in that case.
		if (Time.timeScale > 0.0f)
		{
			yield return new WaitForSeconds(1.0f);
		}
		// reset time scale
		GameManager.Instance.UnPause ();
		// we load our scene
		if (string.IsNullOrEmpty(levelName)) {
			// An empty or null name falls back to the start screen.
			LoadingSceneManager.LoadScene("StartScreen");
		} else {
			LoadingSceneManager.LoadScene(levelName);
		}
	}

	/// <summary>
	/// Checks for first start. Shows the first start panel from the corgi engine main canvas in LevelSelection if hasn't been started yet.
	/// </summary>
	public void checkForFirstStart(){
		// GetInt returns 0 for a missing key, so the panel shows on the first run. The flag is
		// written at once, so it shows only once.
		if (PlayerPrefs.GetInt("firstStart") == 0 && firstStartInfoPanel != null) {
			if (DarkeningScreen != null) {
				DarkeningScreen.SetActive(true);
			}
			firstStartInfoPanel.SetActive(true);
			PlayerPrefs.SetInt ("firstStart", 1);
		}
	}

	/// <summary>
	/// checkForFirstStart never locked the menu buttons, so only the panel and the darkening are
	/// undone here.
	/// </summary>
	public void hideFirstStartPanel(){
		firstStartInfoPanel.SetActive (false);
		if (DarkeningScreen != null) {
			DarkeningScreen.SetActive(false);
		}
	}

	/// <summary>
	/// This does not go through showPopup, so the menu buttons stay clickable behind the panel.
	/// </summary>
	public void showPrivacyPolicyPanel(){
		privacyPolicyPanel.SetActive (true);
		if (DarkeningScreen != null) {
			DarkeningScreen.SetActive (true);
		}
	}

	public void hidePrivacyPolicyPanel(){
		privacyPolicyPanel.SetActive (false);
		if (DarkeningScreen != null) {
			DarkeningScreen.SetActive (false);
		}
	}
}
