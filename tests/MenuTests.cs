/*
 * Exercises the menu scripts through the base class's scene lifecycle: each test builds components
 * under the inactive root, fills their public reference fields by reflection with new UI objects
 * and sprites, calls Load, then calls menu methods and checks active flags, sprites, button
 * interactivity, stored preferences, console output and the active scene name. Fill has to run
 * before Load so the components already hold their references when Awake, OnEnable and Start run.
 * Keys, Output and InCulture turn observed state into short strings or scoped settings so each
 * assertion compares one value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using MoreMountains.CorgiEngine;
using MoreMountains.MMInterface;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Start screen, main menu, language, sound switches and character selection.</summary>
public class MenuTests : SceneTest
{
	/// <summary>
	/// One object carries a RectTransform, an Image and a Button, so it can back any GameObject,
	/// Button or Image field that Fill sets, and both On and Img can read it.
	/// </summary>
	GameObject Ui(string name) => Make(name, typeof(RectTransform), typeof(Image), typeof(Button));

	/// <summary>
	/// Works on any object made by Ui, because Ui always adds a Button.
	/// </summary>
	static bool On(GameObject go) => go.GetComponent<Button>().interactable;

	/// <summary>
	/// Takes any component, so callers can pass a Transform, a behaviour or a Button and reach the
	/// Image on the same object.
	/// </summary>
	static Image Img(Component c) => c.GetComponent<Image>();

	/// <summary>Gives every GameObject, Button, Image and Sprite field a new UI object or sprite, as the inspector would.</summary>
	T Fill<T>(T target)
	{
		// GetFields with no flags returns public fields only, so private references stay unset,
		// and fields of any other type keep their value.
		foreach (FieldInfo f in typeof(T).GetFields())
		{
			Type t = f.FieldType;
			// Every new sprite or object is named after its field. Shown in the start-menu test
			// depends on this, because it reports screens by those names.
			if (t == typeof(Sprite))
				f.SetValue(target, new Sprite { name = f.Name });
			else if (t == typeof(GameObject) || t == typeof(Button) || t == typeof(Image))
				f.SetValue(target, t == typeof(GameObject) ? Ui(f.Name) : Ui(f.Name).GetComponent(t));
		}
		return target;
	}

	MainMenuController Main()
	{
		MainMenuController m = Fill(Make<MainMenuController>());
		// The popups and the darkening screen start hidden because the key and panel assertions
		// expect them off until a show method runs. Every other filled object stays active.
		foreach (GameObject panel in new[] { m.signOutCheck, m.DarkeningScreen, m.shopPanel, m.firstStartInfoPanel, m.privacyPolicyPanel })
			panel.SetActive(false);
		return m;
	}

	/// <summary>Clickable (1) or locked (0): login, highscore, start, credits, facebook, shop.</summary>
	static string Keys(MainMenuController m) => string.Concat(new[] { m.googleLogin, m.highscore, m.startButton.gameObject,
		m.creditsButton.gameObject, m.facebookButton.gameObject, m.shopPanelButton }.Select(g => On(g) ? "1" : "0"));

	/// <summary>
	/// The finally block restores the previous writer even when the action throws, so a failing
	/// call cannot leave later output going into this StringWriter. Carriage returns are removed
	/// and the ends trimmed, so expectations can join lines with \n and leave off the trailing
	/// newline.
	/// </summary>
	static string Output(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { action(); } finally { Console.SetOut(old); }
		return w.ToString().Replace("\r", "").Trim();
	}

	/// <summary>
	/// The UI culture is restored in finally, so the culture chosen for one language test does not
	/// carry over into later code.
	/// </summary>
	static void InCulture(string culture, Action action)
	{
		CultureInfo old = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		try { action(); } finally { CultureInfo.CurrentUICulture = old; }
	}

	/// <summary>
	/// Stays empty until something loads a scene. The fade test depends on this when it asserts ""
	/// before the wait ends.
	/// </summary>
	static string Scene => SceneManager.GetActiveScene().name;

	[Fact]
	public void StartMenuShowsOneScreenAtATime()
	{
		EventSystem events = Make<EventSystem>();
		StartMenuController menu = Fill(Make<StartMenuController>());
		menu.eventSystem = events;
		// The second controller starts inactive and receives every public field value of the
		// first, so it shares the same screens and event system. Activating it later replays the
		// menu loading.
		StartMenuController reloaded = Make<StartMenuController>();
		reloaded.gameObject.SetActive(false);
		foreach (FieldInfo f in typeof(StartMenuController).GetFields())
			f.SetValue(reloaded, f.GetValue(menu));
		GameObject[] screens = { menu.startMenu, menu.levelSelectionMenu, menu.settingsMenu, menu.helpMenu, menu.controlsMenu, menu.creditsMenu };
		// Joins the names of the active screens in array order, so a single expected name proves
		// that exactly one screen is visible.
		string Shown() => string.Join(",", screens.Where(s => s.activeSelf).Select(s => s.name));
		Load();
		Assert.Equal("startMenu", Shown());

		// Selecting an object first lets the next assertions show that switching screens clears
		// the event system's selection.
		events.SetSelectedGameObject(menu.startMenu);
		menu.showCreditsScreen();
		Assert.Equal("creditsMenu", Shown());
		Assert.Null(events.currentSelectedGameObject);
		menu.showHelpScreen();
		menu.showControlsScreen();
		Assert.Equal("controlsMenu", Shown());
		menu.showSettingsScreen();
		menu.showPreviousScreen();
		Assert.Equal("settingsMenu", Shown());
		menu.showLevelSelectionScreen();
		Assert.Equal("levelSelectionMenu", Shown());
		menu.showPreviousScreen();
		Assert.Equal("startMenu", Shown());

		// Coming back from a level: the next load of the menu opens the level selection, once.
		menu.setJustStarted(false);
		reloaded.gameObject.SetActive(true);
		// One frame lets the reloaded controller start. justStarted reading true afterwards is
		// what keeps the level selection from opening on a further load.
		Host.Step(1f / 60);
		Assert.Equal("levelSelectionMenu", Shown());
		Assert.True(PlayerPrefsX.GetBool("justStarted", false));
	}

	[Fact]
	public void IntroLogoMovesBackgroundFadesAndFirstStartPanelShowsOnce()
	{
		MainMenuController main = Main();
		StartLogoMove logo = Fill(Make<StartLogoMove>());
		logo.mainMenuController = main;
		// Targets for the figures and the text. Both are expected to end exactly on these
		// positions.
		logo.newFiguresPosition.transform.localPosition = new Vector3(-400, 250, 0);
		logo.newTextPosition.transform.localPosition = new Vector3(-400, 120, 0);
		RectTransform figures = logo.figures.GetComponent<RectTransform>();
		Load();
		// The figures start at x 0 and head for -400. After three seconds they are expected about
		// halfway, between -220 and -180, with the background active but fully transparent and the
		// first-start panel not yet shown.
		Run(3f);
		Assert.InRange(figures.anchoredPosition.x, -220f, -180f);
		Assert.True(logo.background.activeSelf);
		Assert.Equal(0f, Img(logo.background.transform).color.a);
		Assert.False(main.firstStartInfoPanel.activeSelf);

		// Another 1.2 seconds, 4.2 in total, is expected to finish the move, hide the background
		// and open the first-start panel together with the darkening screen.
		Run(1.2f);
		Assert.Equal(new Vector2(-400, 250), figures.anchoredPosition);
		Assert.Equal(new Vector2(-400, 120), logo.text.GetComponent<RectTransform>().anchoredPosition);
		Assert.False(logo.background.activeSelf);
		Assert.True(main.firstStartInfoPanel.activeSelf && main.DarkeningScreen.activeSelf);

		main.hideFirstStartPanel();
		Assert.False(main.firstStartInfoPanel.activeSelf || main.DarkeningScreen.activeSelf);
		// Checking again after the panel was hidden must not reopen it, which is what limits the
		// panel to the first start.
		main.checkForFirstStart();
		Assert.False(main.firstStartInfoPanel.activeSelf);
	}

	[Fact]
	public void InGameTheLogoLayerHidesItself()
	{
		StartLogoMove logo = Fill(Make<StartLogoMove>());
		// Setting the in-game flag before Load makes the logo object deactivate itself instead of
		// animating, and its background is left active.
		GameManager.Instance.IsIngame = true;
		Load();
		Run(5f);
		Assert.False(logo.gameObject.activeSelf);
		Assert.True(logo.background.activeSelf);
	}

	[Fact]
	public void SignInStateDrivesTheButtonsAndPopupsLockTheMenu()
	{
		MainMenuController m = Main();
		Load();
		// 101111 reads as login clickable, highscore locked and everything else clickable, which
		// is the signed-out state.
		Assert.Equal("101111", Keys(m));
		Assert.False(m.gamecenterLogin.activeSelf);

		// A refused sign-in keeps the signed-out keys. Only an accepted one locks login and
		// unlocks highscore, giving 011111.
		PlayGamesPlatform.Instance.RefuseSignIn = true;
		m.handleLoginButton();
		Assert.Equal("101111", Keys(m));
		PlayGamesPlatform.Instance.RefuseSignIn = false;
		m.handleLoginButton();
		Assert.Equal("011111", Keys(m));

		// The sign-out question locks every button (000000) behind the darkening screen.
		// Cancelling restores the signed-in keys and hides both objects.
		m.askForGoogleLogout();
		Assert.Equal("000000", Keys(m));
		Assert.True(m.signOutCheck.activeSelf && m.DarkeningScreen.activeSelf);
		m.cancelGoogleSignout();
		Assert.Equal("011111", Keys(m));
		Assert.False(m.signOutCheck.activeSelf || m.DarkeningScreen.activeSelf);

		m.askForGoogleLogout();
		// Confirming signs the user out, returns to the signed-out keys and hides both popup
		// objects.
		m.Logout();
		Assert.False(Social.localUser.authenticated);
		Assert.Equal("101111", Keys(m));
		Assert.False(m.signOutCheck.activeSelf || m.DarkeningScreen.activeSelf);
	}

	[Fact]
	public void PanelsDarkenTheMenuAndLinksOpenTheRightAddress()
	{
		MainMenuController m = Main();
		// Signing in before Load makes the menu start in the signed-in state, 011111.
		PlayGamesPlatform.Instance.Authenticate(ok => { }, false);
		Load();
		Assert.Equal("011111", Keys(m));

		// The shop locks every button while it is open. Closing it must unlock them again and must
		// not leave the sign-out question visible.
		m.showShopPanel();
		Assert.True(m.shopPanel.activeSelf && m.DarkeningScreen.activeSelf);
		Assert.Equal("000000", Keys(m));
		m.onShopPanelClose();
		Assert.False(m.shopPanel.activeSelf || m.DarkeningScreen.activeSelf || m.signOutCheck.activeSelf);
		Assert.Equal("011111", Keys(m));

		// Unlike the shop, the privacy policy panel darkens the menu but leaves every button
		// clickable.
		m.showPrivacyPolicyPanel();
		Assert.True(m.privacyPolicyPanel.activeSelf && m.DarkeningScreen.activeSelf);
		Assert.Equal("011111", Keys(m));
		m.hidePrivacyPolicyPanel();
		Assert.False(m.privacyPolicyPanel.activeSelf || m.DarkeningScreen.activeSelf);

		// Stores a language and captures what opening the policy prints. The expectations give EN
		// and DE their own page and send FR to the DE one.
		string Policy(string language)
		{
			PlayerPrefs.SetString("CurrentLanguage", language);
			return Output(m.openPrivacyPolicy);
		}
		Assert.Equal("OpenURL http://www.studio.example/data_en", Policy("EN"));
		Assert.Equal("OpenURL http://www.studio.example/data_de", Policy("DE"));
		Assert.Equal("OpenURL http://www.studio.example/data_de", Policy("FR"));
		// The five link and Play Games calls are captured in one block, so the order of their
		// output is checked as well.
		Assert.Equal("OpenURL https://www.facebook.com/examplestudio/\nOpenURL https://www.youtube.com/channel/examplestudio\n" +
			"OpenURL http://www.studio.example\nPlay Games: leaderboards shown\nPlay Games: achievements shown",
			Output(() => { m.openFacebookURL(); m.openYoutubeURL(); m.openFenvoVexURL(); m.showLeaderboards(); m.showAchievments(); }));
	}

	/// <summary>
	/// Holds the duration of the last fade-out event it received. The value -1 means none has
	/// arrived.
	/// </summary>
	class FadeWatch : MMEventListener<MMFadeOutEvent>
	{
		public float Duration = -1;

		public void OnMMEvent(MMFadeOutEvent e) => Duration = e.Duration;
	}

	[Fact]
	public void MenusFadeOutAndLoadTheNextScene()
	{
		Make("Camera", typeof(Camera)).tag = "MainCamera";
		Make<EventSystem>();
		Make<GUIManager>();
		MainMenuController main = Main();
		LevelMenuController map = Fill(Make<LevelMenuController>());
		// The map controller stays inactive through Load, so none of its Awake, OnEnable or Start
		// run until it is enabled for the second half.
		map.gameObject.SetActive(false);
		FadeWatch fade = new FadeWatch();
		// Registered before loadLevelSelection raises its fade event, so that event is recorded.
		MMEventManager.AddListener(fade);
		Load();

		main.loadLevelSelection();
		// The fade reports one second, and the scene change waits for it: there is still no scene
		// at 0.9 s, and LevelSelection is active by 1.1 s.
		Assert.Equal(1f, fade.Duration);
		Run(0.9f);
		Assert.Equal("", Scene);
		Run(0.2f);
		Assert.Equal("LevelSelection", Scene);

		// The map's back button while the game is paused: no wait, and the game runs again.
		map.gameObject.SetActive(true);
		GameManager.Instance.Pause();
		map.loadMenuScreen();
		Assert.Equal("MenuScreen", Scene);
		Assert.False(GameManager.Instance.Paused);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LanguageFollowsTheSystemThenTheFlag()
	{
		// The button object is deactivated before Load, so it first runs only after a language has
		// already been chosen.
		LanguageManager flag = Fill(Make("Flag", typeof(Image), typeof(LanguageManager)).GetComponent<LanguageManager>());
		SpriteLanguageChanger art = Fill(Make("Art", typeof(Image), typeof(SpriteLanguageChanger)).GetComponent<SpriteLanguageChanger>());
		GameObject later = Make("Button", typeof(Image), typeof(Button), typeof(ButtonSpriteLanguageChanger));
		ButtonSpriteLanguageChanger button = Fill(later.GetComponent<ButtonSpriteLanguageChanger>());
		later.SetActive(false);
		// Deactivating and reactivating reruns OnEnable. The art's sprite is only checked after
		// this, so the test expects the art to refresh when enabled, not when the language
		// switches.
		void Reshow(GameObject go)
		{
			go.SetActive(false);
			go.SetActive(true);
		}
		// An en-US culture at load is expected to store EN and show the English flag.
		InCulture("en-US", Load);
		Assert.Equal("EN", PlayerPrefs.GetString("CurrentLanguage"));
		Assert.Same(flag.englishFlag, Img(flag).sprite);
		Reshow(art.gameObject);
		Assert.Same(art.englishSprite, Img(art).sprite);
		later.SetActive(true);
		// The button is expected to take its English highlighted, pressed and disabled sprites and
		// to show the highlighted one as its own image.
		SpriteState s = later.GetComponent<Button>().spriteState;
		Assert.Equal(new[] { button.englishHighlightedSprite, button.englishPressedSprite, button.englishDisabledSprite },
			new[] { s.highlightedSprite, s.pressedSprite, s.disabledSprite });
		Assert.Same(button.englishHighlightedSprite, Img(button).sprite);

		// Switching only toggles between EN and DE, so two switches return to EN.
		flag.switchLanguage();
		Assert.Equal("DE", PlayerPrefs.GetString("CurrentLanguage"));
		Assert.Same(flag.germanFlag, Img(flag).sprite);
		Reshow(art.gameObject);
		Assert.Same(art.germanSprite, Img(art).sprite);
		flag.switchLanguage();
		Assert.Equal("EN", PlayerPrefs.GetString("CurrentLanguage"));
		Assert.Same(flag.englishFlag, Img(flag).sprite);
	}

	[Fact]
	public void UnknownStoredAndSystemLanguagesFallBackToGerman()
	{
		// The stored FR and the fr-FR culture are both unknown, and the result is expected to be
		// DE.
		PlayerPrefs.SetString("CurrentLanguage", "FR");
		LanguageManager flag = Fill(Make("Flag", typeof(Image), typeof(LanguageManager)).GetComponent<LanguageManager>());
		InCulture("fr-FR", Load);
		Assert.Equal("DE", PlayerPrefs.GetString("CurrentLanguage"));
		Assert.Same(flag.germanFlag, Img(flag).sprite);
	}

	[Fact]
	public void SwitchesFlipMusicAndSoundAndTheirIcons()
	{
		SoundManager sound = Make<SoundManager>();
		// Sound effects start off while music keeps its default on state, so the two icons begin
		// in opposite states.
		sound.SfxOn = false;
		BackgroundMusic music = Make<BackgroundMusic>();
		// A one-second clip, 44100 samples at 44100 Hz, gives the music source something to play.
		music.SoundClip = AudioClip.Create("x", 44100, 1, 44100, false);
		AudioButton button = Fill(Make<AudioButton>());
		Load();
		AudioSource source = music.GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		Assert.Same(button.soundMutedSprite, Img(button.soundButton.transform).sprite);
		Assert.Same(button.musicUnmutedSprite, Img(button.musicButton.transform).sprite);

		// Turning music off must both clear MusicOn and stop the source, and turning it back on
		// must restart playback.
		button.SwitchMusic();
		Assert.False(sound.MusicOn || source.isPlaying);
		Assert.Same(button.musicMutedSprite, Img(button.musicButton.transform).sprite);
		button.SwitchMusic();
		Assert.True(sound.MusicOn && source.isPlaying);
		Assert.Same(button.musicUnmutedSprite, Img(button.musicButton.transform).sprite);
		button.SwitchSound();
		Assert.True(sound.SfxOn);
		Assert.Same(button.soundUnmutedSprite, Img(button.soundButton.transform).sprite);
	}

	/// <summary>
	/// Builds one selectable character whose product ID is "buy_" plus its ID and whose prefab is a
	/// new Character named after the ID. Fill supplies the button and sprites, and the button's own
	/// Image becomes buttonCharacterImage so that sprite changes are visible to AssertShown.
	/// </summary>
	CharacterChanger.SelectionCharacter Pick(string id, int page, bool restricted = false)
	{
		CharacterChanger.SelectionCharacter c = Fill(new CharacterChanger.SelectionCharacter
		{
			characterID = id, page = page, isRestricted = restricted, productID = "buy_" + id,
			mapController = new RuntimeAnimatorController(), characterPrefab = Make<Character>(id),
		});
		c.buttonCharacterImage = Img(c.button);
		// The prefab is kept inactive so it never runs as a live character in the scene.
		c.characterPrefab.gameObject.SetActive(false);
		return c;
	}

	CharacterChanger Changer()
	{
		CharacterChanger c = Fill(Make<CharacterChanger>());
		// Placed at (10, 20) so the position of the switch effect can be checked against it.
		c.levelSelectionMapCharacter = Make("Map character", typeof(SpriteRenderer), typeof(Animator));
		c.levelSelectionMapCharacter.transform.localPosition = new Vector3(10, 20, 0);
		// The switch animation and sound start inactive. Picking a character is expected to place
		// a copy under the canvas and play the sound.
		c.SwitchAnimation.SetActive(false);
		c.SwitchSfx = Make("Switch sfx", typeof(AudioSource));
		c.SwitchSfx.GetComponent<AudioSource>().clip = AudioClip.Create("x", 44100, 1, 44100, false);
		c.SwitchSfx.SetActive(false);
		c.canvas = Make<Canvas>();
		// Two free characters on page 1 and two restricted ones on page 2 give exactly one forward
		// page.
		c.hotze = Pick("Hotze", 1);
		c.fips = Pick("Fips", 1);
		c.nakedHotze = Pick("NakedHotze", 2, true);
		c.nakedFips = Pick("NakedFips", 2, true);
		return c;
	}

	/// <summary>
	/// Checks every place a selection shows up: the stored ID, the game manager's prefab, the map
	/// sprite and animator, and the highlighted button sprite.
	/// </summary>
	static void AssertShown(CharacterChanger c, CharacterChanger.SelectionCharacter selected)
	{
		Assert.Equal(selected.characterID, PlayerPrefs.GetString("CurrentCharacter"));
		Assert.Same(selected.characterPrefab, GameManager.Instance.CharacterPrefab);
		Assert.Same(selected.mapSprite, c.levelSelectionMapCharacter.GetComponent<SpriteRenderer>().sprite);
		Assert.Same(selected.mapController, c.levelSelectionMapCharacter.GetComponent<Animator>().runtimeAnimatorController);
		Assert.Same(selected.buttonHighlightedSprite, selected.buttonCharacterImage.sprite);
	}

	[Fact]
	public void CharacterChoiceIsStoredShownAndPaged()
	{
		CharacterChanger c = Changer();
		Load();
		// After Load, Hotze is selected, only its button is highlighted, page 1 is shown, and no
		// switch effect exists because the canvas has no children.
		AssertShown(c, c.hotze);
		Assert.Same(c.fips.buttonNormalSprite, c.fips.buttonCharacterImage.sprite);
		Assert.True(c.fips.button.gameObject.activeSelf);
		Assert.False(c.nakedHotze.button.gameObject.activeSelf);
		Assert.False(c.pageBackwardsButton.interactable);
		Assert.True(c.pageForwardButton.interactable);
		Assert.Equal(0, c.canvas.transform.childCount);

		c.selectCharacter("Fips");
		AssertShown(c, c.fips);
		Assert.Same(c.hotze.buttonNormalSprite, c.hotze.buttonCharacterImage.sprite);
		// The effect sits at (10, 45, 0), which is the map character's (10, 20) raised by 25 on y,
		// and the sound plays from the same point.
		Assert.Equal(new Vector3(10, 45, 0), c.canvas.transform.GetChild(0).localPosition);
		AudioSource sfx = UnityEngine.Object.FindObjectOfType<AudioSource>();
		Assert.True(sfx.isPlaying);
		Assert.Equal(new Vector3(10, 45, 0), sfx.transform.position);

		// Page 2 hides the page-1 buttons and disables the forward button, and paging back
		// restores page 1.
		c.pageForward();
		Assert.False(c.fips.button.gameObject.activeSelf);
		Assert.True(c.nakedFips.button.gameObject.activeSelf);
		Assert.True(c.pageBackwardsButton.interactable);
		Assert.False(c.pageForwardButton.interactable);
		c.pageBackwards();
		Assert.True(c.hotze.button.gameObject.activeSelf);
		Assert.False(c.nakedFips.button.gameObject.activeSelf);
	}

	[Fact]
	public void UnknownCharacterFallsBackToHotzeAndRestrictedNeedItsPurchase()
	{
		// An unknown stored ID falls back to Hotze without spawning the switch effect.
		PlayerPrefs.SetString("CurrentCharacter", "Bob");
		CharacterChanger c = Changer();
		Load();
		AssertShown(c, c.hotze);
		Assert.Equal(0, c.canvas.transform.childCount);
		// An unavailable character cannot be picked, so the selection stays on Hotze.
		c.fips.isAvailable = false;
		c.selectCharacter("Fips");
		AssertShown(c, c.hotze);

		// A restricted character shows its locked sprite and cannot be clicked until the
		// preference under its product ID is 1.
		Assert.Same(c.nakedFips.buttonLockedSprite, c.nakedFips.buttonCharacterImage.sprite);
		Assert.False(c.nakedFips.button.interactable);
		// The test records the purchase itself: nothing in the project writes it.
		PlayerPrefs.SetInt(c.nakedFips.productID, 1);
		// The purchase only shows after the buttons are updated again. Only the bought character
		// unlocks, and its page partner stays locked.
		c.updateCharacterButtons();
		Assert.Same(c.nakedFips.buttonNormalSprite, c.nakedFips.buttonCharacterImage.sprite);
		Assert.True(c.nakedFips.button.interactable);
		Assert.False(c.nakedHotze.button.interactable);
	}
}
