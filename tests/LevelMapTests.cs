/*
 * Exercises the level map scene: progress and sign-in on the menu, level and character choice, the
 * map character moving along linked path elements, the vinyl jukebox and both video players. Fill
 * stands in for the inspector by assigning every public reference still null. Menu, Jukebox and
 * VideoZone build on it or on Make to create what each test needs. After Load, tests call public
 * methods or send trigger messages and advance time with Run or Host.Step. They then check
 * sprites, button states, audio, textures and the active scene name.
 */
using System;
using System.Reflection;
using GooglePlayGames;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// <summary>The level map, its menus, the vinyl jukebox and the videos.</summary>
public class LevelMapTests : SceneTest
{
	/// <summary>Sets every unassigned public reference as the inspector would: sprites, objects (with Image and Button), components.</summary>
	T Fill<T>(T c) where T : Component
	{
		// Reads the public fields of typeof(T), the static type, and sets only the null ones, so
		// references assigned before the call are kept. Sprites are named after their field,
		// GameObjects get an Image and a Button, and components get their own object. Any other
		// type receives null and stays as it was.
		foreach (FieldInfo f in typeof(T).GetFields())
		{
			Type t = f.FieldType;
			if (f.GetValue(c) == null)
			{
				f.SetValue(c, t == typeof(Sprite) ? new Sprite { name = f.Name }
					: t == typeof(GameObject) ? Make(f.Name, typeof(Image), typeof(Button))
					: typeof(Component).IsAssignableFrom(t) ? Make(f.Name, t).GetComponent(t) : null);
			}
		}
		return c;
	}

	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static Button Btn(GameObject go) => go.GetComponent<Button>();

	static Sprite Img(GameObject go) => go.GetComponent<Image>().sprite;

	/// <summary>
	/// The length is in seconds, and the video timings below are checked against it.
	/// </summary>
	static VideoClip Clip(string name, double length) => new VideoClip { name = name, length = length };

	LevelMenuController Menu(GameObject vinylPanel = null)
	{
		// vinylPanel is assigned before Fill so that a passed jukebox is kept. With null, Fill
		// creates a plain object instead.
		LevelMenuController m = Make<LevelMenuController>();
		m.vinylPanel = vinylPanel;
		Fill(m);
		// The sign-out check, darkening screen and vinyl panel start hidden.
		Off(m.signOutCheck);
		Off(m.DarkeningScreen);
		Off(m.vinylPanel);
		return m;
	}

	[Fact]
	public void LevelMapShowsProgressAndFollowsSignIn()
	{
		// Three unlocked levels in English select the English level-3 map sprite. Level 3's button
		// is enabled and level 4's is not.
		PlayerPrefs.SetInt("levelsUnlocked", 3);
		PlayerPrefs.SetString("CurrentLanguage", "EN");
		LevelMenuController m = Menu();
		Load();
		Button login = Btn(m.googleLogin), board = Btn(m.googleHighscore);

		Assert.Same(m.level3unlockedSprite_english, m.mapImage.sprite);
		Assert.True(m.level3MapButton.enabled);
		Assert.False(m.level4MapButton.enabled);
		// While signed out, login is clickable, leaderboards are not, and the gamecenter login
		// stays hidden.
		Assert.True(login.interactable);
		Assert.False(board.interactable);
		Assert.False(m.gamecenterLogin.activeSelf);

		m.handleLoginButton();
		Assert.False(login.interactable);
		Assert.True(board.interactable);

		// Asking to sign out shows the check and darkening screen and blocks the leaderboard and
		// start buttons. Cancelling restores all four.
		m.askForGoogleLogout();
		Assert.True(m.signOutCheck.activeSelf);
		Assert.True(m.DarkeningScreen.activeSelf);
		Assert.False(board.interactable);
		Assert.False(m.startButton.interactable);
		m.cancelGoogleSignout();
		Assert.False(m.signOutCheck.activeSelf);
		Assert.False(m.DarkeningScreen.activeSelf);
		Assert.True(board.interactable);
		Assert.True(m.startButton.interactable);

		// Confirming the logout signs out, hides the check and re-enables login and back.
		m.askForGoogleLogout();
		m.Logout();
		Assert.False(PlayGamesPlatform.Instance.localUser.authenticated);
		Assert.True(login.interactable);
		Assert.False(board.interactable);
		Assert.False(m.signOutCheck.activeSelf);
		Assert.True(m.backButton.interactable);

		// setStars maps its three flags to bronze, silver and gold in that order.
		m.setStars(true, false, true);
		Assert.Equal(new[] { true, false, true }, new[] { m.bronzeStar.activeSelf, m.silverStar.activeSelf, m.goldStar.activeSelf });

		// With 10 levels in German, the map uses level10unlockedSprite.
		PlayerPrefs.SetInt("levelsUnlocked", 10);
		PlayerPrefs.SetString("CurrentLanguage", "DE");
		m.refreshLevelProgress();
		Assert.Same(m.level10unlockedSprite, m.mapImage.sprite);
		Assert.True(m.level10MapButton.enabled);
	}

	[Fact]
	public void FirstRunOpensLevelOneAndOddValuesKeepTheMap()
	{
		PlayGamesPlatform.Activate().Authenticate(ok => { }, false);
		LevelMenuController m = Menu();
		Load();

		// With no stored progress, the menu writes 1.
		Assert.Equal(1, PlayerPrefs.GetInt("levelsUnlocked"));
		Assert.Same(m.level1unlockedSprite, m.mapImage.sprite);
		Assert.True(m.level1MapButton.enabled);
		Assert.False(m.level2MapButton.enabled);
		// Signed in before the map opened: leaderboards clickable, login not.
		Assert.False(Btn(m.googleLogin).interactable);
		Assert.True(Btn(m.googleHighscore).interactable);

		// 11 is out of range, so refreshLevelProgress leaves the level 1 map and the button states
		// unchanged.
		PlayerPrefs.SetInt("levelsUnlocked", 11);
		m.refreshLevelProgress();
		Assert.Same(m.level1unlockedSprite, m.mapImage.sprite);
		Assert.False(m.level2MapButton.enabled);

		// A refused sign-in leaves login clickable and leaderboards blocked.
		m.Logout();
		PlayGamesPlatform.Instance.RefuseSignIn = true;
		m.handleLoginButton();
		Assert.True(Btn(m.googleLogin).interactable);
		Assert.False(Btn(m.googleHighscore).interactable);
	}

	[Fact]
	public void LevelChoiceIsHighlightedAndLoaded()
	{
		LevelSelectionMapMenu map = Fill(Make<LevelSelectionMapMenu>());
		LevelSelectionMenuController screens = Make<LevelSelectionMenuController>();
		screens.levelSelectionMapMenu = map.gameObject;
		Fill(screens);
		Off(screens.settingsMenu);
		Load();

		Assert.True(map.gameObject.activeSelf);
		// An object is selected first so that showSettingsScreen can be seen clearing the
		// selection.
		screens.eventSystem.SetSelectedGameObject(screens.settingsMenu);
		screens.showSettingsScreen();
		Assert.False(map.gameObject.activeSelf);
		Assert.True(screens.settingsMenu.activeSelf);
		Assert.Null(screens.eventSystem.currentSelectedGameObject);
		// Each show method hides the other screens: help hides settings, and level selection hides
		// help.
		screens.showHelpScreen();
		Assert.False(screens.settingsMenu.activeSelf);
		screens.showLevelSelectionScreen();
		Assert.True(map.gameObject.activeSelf);
		Assert.False(screens.helpMenu.activeSelf);

		// Start before any level is chosen stays on the map.
		map.goToSelectedLevel();
		Assert.NotEqual("StartScreen", SceneManager.GetActiveScene().name);
		// Only the chosen character's image is highlighted.
		map.changeCharacter(CharacterEnums.Character.Hotze);
		Assert.Same(map.hotzeHighlightedSprite, map.hotzeCharacterImage.sprite);
		Assert.Same(map.fipsNormalSprite, map.fipsCharacterImage.sprite);

		// Selecting a level highlights it and resets the previous choice to its normal sprite.
		map.setSelectedLevel("LEVEL_3");
		Assert.Same(map.level3HighlightedSprite, map.level3Image.sprite);
		Assert.Same(map.level1NormalSprite, map.level1Image.sprite);
		map.setSelectedLevel("LEVEL_10");
		Assert.Same(map.level3NormalSprite, map.level3Image.sprite);
		Assert.Same(map.level10HighlightedSprite, map.level10Image.sprite);

		// The scene loaded is named exactly like the selected level string.
		map.goToSelectedLevel();
		Assert.Equal("LEVEL_10", SceneManager.GetActiveScene().name);
		map.backToStartScreen();
		Assert.Equal("MenuScreen", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void UnknownLevelNameThrowsAndChangesNothing()
	{
		LevelSelectionMapMenu map = Fill(Make<LevelSelectionMapMenu>());
		Load();
		map.setSelectedLevel("LEVEL_2");

		// A name not in the LEVEL_n form throws, and LEVEL_2 stays highlighted and selected.
		Assert.Throws<ArgumentException>(() => map.setSelectedLevel("Level 4"));

		Assert.Same(map.level2HighlightedSprite, map.level2Image.sprite);
		Assert.Same(map.level4NormalSprite, map.level4Image.sprite);
		map.goToSelectedLevel();
		Assert.Equal("LEVEL_2", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void CharacterLearnsItsElementAndWalksTheMap()
	{
		LevelMapPathElement[] e = new LevelMapPathElement[3];
		for (int i = 0; i < 3; i++)
		{
			e[i] = Make("Element" + i, typeof(BoxCollider2D), typeof(LevelMapPathElement)).GetComponent<LevelMapPathElement>();
			// Three elements 5 units apart on x are linked a-b-c in both directions. Only b moves
			// the character on by itself.
			e[i].transform.position = new Vector3(5 * i, 0, 0);
		}
		LevelMapPathElement a = e[0], b = e[1], c = e[2];
		b.AutomaticMovement = true;
		a.Right = b;
		b.Left = a;
		b.Right = c;
		c.Left = b;
		LevelMapCharacter hero = Make("Hero", typeof(BoxCollider2D), typeof(LevelMapCharacter)).GetComponent<LevelMapCharacter>();
		// The hero is assigned only to c, which c.goHere relies on.
		c.character = hero;
		Collider2D body = hero.GetComponent<BoxCollider2D>(), other = Make<BoxCollider2D>();
		// Trigger messages are sent by hand, using the hero's collider unless another one is
		// given.
		void Stay(LevelMapPathElement el, Collider2D by = null) => el.gameObject.SendMessage("OnTriggerStay2D", by ?? body);
		void Exit(LevelMapPathElement el) => el.gameObject.SendMessage("OnTriggerExit2D", body);
		Load();

		// Staying sets the current element; exiting clears it and records it as the last visited.
		Stay(a);
		Assert.Same(a, hero.CurrentPathElement);
		Assert.True(hero.CollidingWithAPathElement);
		Exit(a);
		Assert.Null(hero.CurrentPathElement);
		Assert.Same(a, hero.LastVisitedPathElement);

		// The automatic element sends it on, never back where it came from.
		Stay(b);
		Assert.Same(c, hero.Destination);
		Run(3);
		Assert.Equal(c.transform.position, hero.transform.position);
		Exit(b);
		Exit(c);
		// Coming back from c, b sends the hero on to a.
		Stay(b);
		Run(3);
		Assert.Equal(a.transform.position, hero.transform.position);

		c.goHere();
		Run(3);
		Assert.Equal(c.transform.position, hero.transform.position);
		// Anything but the map character is ignored.
		Stay(c, other);
		Assert.Same(b, hero.CurrentPathElement);
	}

	VinylSelectionController Jukebox(params int[] unlocked)
	{
		VinylSelectionController v = Fill(Make<VinylSelectionController>("Vinyl Panel"));
		for (int i = 1; i <= 10; i++)
		{
			// Each field from level1 to level10 gets a VinylData by reflection. Its ID is vinyl
			// plus the number, and its clip is one second of mono audio (44100 samples at 44100
			// Hz).
			VinylData d = ((GameObject)typeof(VinylSelectionController).GetField("level" + i).GetValue(v)).AddComponent<VinylData>();
			d.playerPrefsID = "vinyl" + i;
			d.songTitle = "Song " + i;
			d.level = (LEVEL)i;
			d.songAudioClip = AudioClip.Create("song" + i, 44100, 1, 44100, false);
		}
		foreach (int i in unlocked)
		{
			// A vinyl counts as unlocked when its PlayerPrefs key holds 1.
			PlayerPrefs.SetInt("vinyl" + i, 1);
		}
		return v;
	}

	[Fact]
	public void VinylJukeboxPlaysUnlockedSongsAndRestartsTheMusic()
	{
		VinylSelectionController v = Jukebox(1, 3);
		LevelMenuController m = Menu(v.gameObject);
		Load();
		AudioSource music = m.backgroundMusicController.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);

		// Opening the panel hides the map character, disables the panel button and stops the menu
		// music.
		m.showVinylPanel();
		v.initializeVinylPanel();
		Assert.True(v.gameObject.activeSelf);
		Assert.False(m.levelSelectionMapCharacter.gameObject.activeSelf);
		Assert.False(Btn(m.vinylPanelButton).interactable);
		Assert.False(music.isPlaying);
		// The first unlocked vinyl is active and its title is shown. Locked level 2 is unavailable
		// with its button off, and unlocked level 3 is inactive.
		Assert.Same(v.activeVinyl_Sprite, Img(v.level1));
		Assert.Same(v.unavailableVinyl_Sprite, Img(v.level2));
		Assert.False(Btn(v.level2).enabled);
		Assert.Same(v.inactiveVinyl_Sprite, Img(v.level3));
		Assert.Equal("Song 1", v.currentSongText.text);

		// Play toggles between playing and paused and swaps the play button sprite. Stop halts the
		// song and shows the inactive stop sprite.
		v.playButtonAction();
		AudioSource song = v.GetComponent<AudioSource>();
		Assert.True(song.isPlaying);
		Assert.Equal("song1", song.clip.name);
		Assert.Same(v.pauseButton_Sprite, Img(v.playButton));
		v.playButtonAction();
		Assert.False(song.isPlaying);
		Assert.Same(v.playButton_Sprite, Img(v.playButton));
		v.playButtonAction();
		Assert.True(song.isPlaying);
		v.StopButtonAction();
		Assert.False(song.isPlaying);
		Assert.Same(v.stopButtonInactive_Sprite, Img(v.stopButton));

		// Switching vinyl while a song plays stops it and moves the active sprite.
		v.playButtonAction();
		v.switchVinyl(3);
		Assert.False(song.isPlaying);
		Assert.Equal("Song 3", v.currentSongText.text);
		Assert.Same(v.inactiveVinyl_Sprite, Img(v.level1));
		Assert.Same(v.activeVinyl_Sprite, Img(v.level3));

		// Both close handlers are called: the panel's hides the panel, and the menu's brings back
		// the character, the button and the music.
		v.onVinylPanelClose();
		m.onVinylPanelClose();
		Assert.False(v.gameObject.activeSelf);
		Assert.True(m.levelSelectionMapCharacter.gameObject.activeSelf);
		Assert.True(Btn(m.vinylPanelButton).interactable);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void LockedVinylCannotBePlayed()
	{
		VinylSelectionController v = Jukebox(2);
		Load();

		// With vinyl 1 locked, none is selected, play and stop are disabled, and play creates no
		// AudioSource.
		v.initializeVinylPanel();
		Assert.False(Btn(v.level1).enabled);
		Assert.Same(v.unavailableVinyl_Sprite, Img(v.level1));
		Assert.False(Btn(v.playButton).enabled);
		Assert.False(Btn(v.stopButton).enabled);
		v.playButtonAction();
		Assert.Null(v.GetComponent<AudioSource>());
		Assert.Equal("", v.currentSongText.text);

		// Closing drops the selection: play does nothing until a vinyl is chosen again.
		v.switchVinyl(2);
		v.onVinylPanelClose();
		v.playButtonAction();
		Assert.False(v.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void MenuVideoPlaysTheLanguagesClipAndSkipClearsTheScreen()
	{
		MenuVideoClipPlayer p = Make<MenuVideoClipPlayer>();
		p.image = Off(Make("Video", typeof(RawImage))).GetComponent<RawImage>();
		p.blackScreen = Off(Make("Black"));
		p.skipButton = Off(Make("Skip"));
		p.germanVideo = Clip("de", 2);
		p.englishVideo = Clip("en", 2);
		PlayerPrefs.SetString("CurrentLanguage", "EN");
		Load();

		p.startVideoPlaying();
		// With a 2-second English clip, the image, black screen and skip button are up at 1.5 s,
		// and all are hidden by 2.1 s.
		Run(1.5f);
		Assert.Equal("en", p.image.texture.name);
		Assert.True(p.image.gameObject.activeSelf && p.blackScreen.activeSelf && p.skipButton.activeSelf);
		Run(0.6f);
		Assert.False(p.image.gameObject.activeSelf || p.blackScreen.activeSelf || p.skipButton.activeSelf);

		PlayerPrefs.SetString("CurrentLanguage", "DE");
		p.startVideoPlaying();
		Run(0.5f);
		Assert.Equal("de", p.image.texture.name);
		// Interrupting hides the skip button at once, while the black screen and image go on the
		// next frame.
		p.InterruptVideo();
		Assert.False(p.skipButton.activeSelf);
		Assert.True(p.blackScreen.activeSelf);
		Host.Step(1f / 60);
		Assert.False(p.image.gameObject.activeSelf || p.blackScreen.activeSelf);
	}

	/// <summary>
	/// Builds only the GUIManager parts the in-level video player uses, plus BackgroundMusic. The
	/// Hotze clips last 1 s and the Fips clips 10 s.
	/// </summary>
	VideoClipPlayer VideoZone(out GUIManager gui)
	{
		Make("Camera", typeof(Camera)).tag = "MainCamera";
		Make<EventSystem>();
		gui = Make<GUIManager>();
		gui.VideoBlackBlock = Off(Make("Black"));
		gui.VideoClipButtonObject = Off(Make("Skip"));
		gui.JumpButtonObject = Make("Jump");
		gui.TimerText = Make<Text>();
		Make<BackgroundMusic>();
		VideoClipPlayer v = Make<VideoClipPlayer>();
		v.image = Off(Make("Video", typeof(RawImage))).GetComponent<RawImage>();
		v.hotzeVideoGerman = Clip("hotzeDE", 1);
		v.hotzeVideoEnglish = Clip("hotzeEN", 1);
		v.fipsVideoGerman = Clip("fipsDE", 10);
		v.fipsVideoEnglish = Clip("fipsEN", 10);
		return v;
	}

	[Fact]
	public void VideoZoneSkipsAndReturnsToTheLevel()
	{
		VideoClipPlayer v = VideoZone(out GUIManager gui);
		PlayerPrefs.SetString("CurrentLanguage", "EN");
		Load();
		AudioSource music = BackgroundMusic.Instance.GetComponent<AudioSource>();
		// Silenced here, to hear it restart after the video.
		SoundManager.Instance.stopBackgroundMusic();

		v.startVideoPlaying("Fips");
		Run(0.5f);
		Assert.Equal("fipsEN", v.image.texture.name);
		Assert.True(v.image.gameObject.activeSelf && gui.VideoBlackBlock.activeSelf && gui.VideoClipButtonObject.activeSelf);
		Assert.False(gui.JumpButtonObject.activeSelf);

		// Skipping the 10-second clip disables the image and removes the skip button by 1.1 s,
		// while the black block stays. By 2.5 s later the level controls and music are back.
		v.TriggerButtonAction();
		Run(1.1f);
		Assert.False(v.image.enabled);
		Assert.False(gui.VideoClipButtonObject.activeSelf);
		Assert.True(gui.VideoBlackBlock.activeSelf);
		Run(2.5f);
		// Unity's bool conversion is false for a destroyed object, so this shows the player was
		// destroyed.
		Assert.False(v);
		Assert.False(gui.VideoBlackBlock.activeSelf);
		Assert.True(gui.JumpButtonObject.activeSelf);
		Assert.True(music.isPlaying);
		Assert.Equal("00:01", gui.TimerText.text);
		Assert.Equal("", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void VideoPlaysOnceThenGoesToLevelSelection()
	{
		VideoClipPlayer v = VideoZone(out _);
		v.backToLevelSceneAfterwards = true;
		Load();

		// No language is stored here, so the German clip plays, and after the 1-second clip the
		// LevelSelection scene is loaded.
		v.startVideoPlaying("Hotze");
		Run(1.2f);
		Assert.Equal("hotzeDE", v.image.texture.name);
		Assert.Equal("LevelSelection", SceneManager.GetActiveScene().name);

		// A second start does nothing: the texture still shows the first clip.
		v.startVideoPlaying("Fips");
		Run(0.5f);
		Assert.Equal("hotzeDE", v.image.texture.name);
	}
}
