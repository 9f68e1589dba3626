/*
 * Builds the start screen under one inactive root, wires every field of the menu, main-menu, logo,
 * language and audio components to freshly made panels and buttons, and only then activates the
 * root, so their Awake, OnEnable and Start see a complete scene. It then advances the host clock
 * one second at a time and reads back what is visible: the active menu panel, the logo's anchored
 * position, the splash background, the first-start panel, the stored language and flag, the audio
 * button sprites and the Play Games sign-in flag.
 */
using System;
using GooglePlayGames;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part for the start screen: builds its objects as the scene file would (blank
/// sprites stand for the art), loads it, runs six seconds of frames at 60 per second and prints once
/// a second what a player would see.
/// </summary>
public static class Program
{
	/// <summary>
	/// Default parent for Make; it is set in Main before the first Make call.
	/// </summary>
	static GameObject scene;

	static GameObject Make(string name, GameObject parent = null, params Type[] components)
	{
		GameObject go = new GameObject(name);
		// With no parent the object goes under the scene root. Passing false keeps the local
		// transform values, so positions set later are relative to the parent. While the root is
		// inactive, the components added here do not wake until it is activated.
		go.transform.SetParent((parent ?? scene).transform, false);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	static GameObject Panel(string name) => Make(name, null, typeof(RectTransform), typeof(Image));

	static GameObject ButtonObject(string name) => Make(name, null, typeof(RectTransform), typeof(Image), typeof(Button));

	/// <summary>
	/// The object is switched off on its own, so it stays hidden even after the root is activated.
	/// </summary>
	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	public static void Main()
	{
		Host.Reset();
		scene = new GameObject("StartScreen");
		// Kept inactive so that no component starts before all the fields below are assigned.
		scene.SetActive(false);

		// The tag lets Camera.main find this camera.
		Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
		EventSystem eventSystem = Make("EventSystem", null, typeof(EventSystem)).GetComponent<EventSystem>();

		StartMenuController menu = Make("Menus", null, typeof(StartMenuController)).GetComponent<StartMenuController>();
		menu.eventSystem = eventSystem;
		menu.startMenu = Panel("Start Menu");
		menu.levelSelectionMenu = Panel("Level Selection");
		menu.settingsMenu = Panel("Settings");
		menu.helpMenu = Panel("Help");
		menu.controlsMenu = Panel("Controls");
		menu.creditsMenu = Panel("Credits");

		MainMenuController main = Make("Main Menu", null, typeof(MainMenuController)).GetComponent<MainMenuController>();
		main.googleLogin = ButtonObject("Google Login");
		main.gamecenterLogin = ButtonObject("Game Center Login");
		main.highscore = ButtonObject("Highscore");
		main.signOutCheck = Hidden(Panel("Sign Out Check"));
		main.DarkeningScreen = Hidden(Panel("Darkening"));
		main.creditsButton = ButtonObject("Credits Button").GetComponent<Button>();
		main.startButton = ButtonObject("Start Button").GetComponent<Button>();
		main.facebookButton = ButtonObject("Facebook Button").GetComponent<Button>();
		main.shopPanel = Hidden(Panel("Shop"));
		main.shopPanelButton = ButtonObject("Shop Button");
		main.firstStartInfoPanel = Hidden(Panel("First Start Info"));
		main.privacyPolicyPanel = Hidden(Panel("Privacy Policy"));

		StartLogoMove logo = Make("Logo Layer", null, typeof(RectTransform), typeof(StartLogoMove)).GetComponent<StartLogoMove>();
		logo.figures = Panel("Logo Figures");
		logo.text = Panel("Logo Text");
		logo.background = Panel("Splash Background");
		logo.newFiguresPosition = Panel("Figures End");
		logo.newTextPosition = Panel("Text End");
		logo.figures.transform.localPosition = new Vector3(0, -200, 0);
		logo.text.transform.localPosition = new Vector3(0, -350, 0);
		logo.newFiguresPosition.transform.localPosition = new Vector3(-400, 250, 0);
		logo.newTextPosition.transform.localPosition = new Vector3(-400, 120, 0);
		logo.mainMenuController = main;

		LanguageManager language = Make("Flag", null, typeof(RectTransform), typeof(Image), typeof(LanguageManager)).GetComponent<LanguageManager>();
		// These are blank sprites with names, so the printout can tell which one an Image shows.
		language.germanFlag = new Sprite { name = "german flag" };
		language.englishFlag = new Sprite { name = "english flag" };

		AudioButton audio = Make("Audio Buttons", null, typeof(AudioButton)).GetComponent<AudioButton>();
		audio.soundButton = ButtonObject("Sound Button");
		audio.musicButton = ButtonObject("Music Button");
		audio.soundMutedSprite = new Sprite { name = "sound muted" };
		audio.soundUnmutedSprite = new Sprite { name = "sound on" };
		audio.musicMutedSprite = new Sprite { name = "music muted" };
		audio.musicUnmutedSprite = new Sprite { name = "music on" };

		scene.SetActive(true);
		// Only these six panels are searched. Array.Find returns the first active one, or null,
		// which prints as none.
		GameObject[] screens = { menu.startMenu, menu.levelSelectionMenu, menu.settingsMenu, menu.helpMenu, menu.controlsMenu, menu.creditsMenu };
		for (int second = 1; second <= 6; second++)
		{
			// Each call advances one second of frames, so the loop covers six seconds.
			Host.Run(1f);
			GameObject active = Array.Find(screens, s => s.activeSelf);
			// The background reads gone when inactive and faded when its alpha is below 0.01. A
			// missing sprite prints as an empty name. Reading PlayGamesPlatform.Instance creates
			// the platform if nothing has yet, so this prints no until something authenticates.
			Console.WriteLine(
				$"{second}s  screen: {(active != null ? active.name : "none")}" +
				$" | logo: {logo.figures.GetComponent<RectTransform>().anchoredPosition}" +
				$" | background: {(!logo.background.activeSelf ? "gone" : logo.background.GetComponent<Image>().color.a < 0.01f ? "faded" : "shown")}" +
				$" | first-start panel: {(main.firstStartInfoPanel.activeSelf ? "shown" : "hidden")}" +
				$" | language: {PlayerPrefs.GetString("CurrentLanguage")} ({language.GetComponent<Image>().sprite?.name})" +
				$" | {audio.soundButton.GetComponent<Image>().sprite?.name}, {audio.musicButton.GetComponent<Image>().sprite?.name}" +
				$" | signed in: {(PlayGamesPlatform.Instance.localUser.authenticated ? "yes" : "no")}");
		}
	}
}
