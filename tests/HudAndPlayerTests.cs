/*
 * Exercises the in-level GUIManager, the score screen and leaderboard posting, and the pickups and
 * zones that act on the player, each in a scene built by hand with SceneTest helpers. Hud fills
 * every public GUIManager field by reflection. Player builds Player1 with movement, a collider and
 * health. Level joins both with a LevelManager and the GameManager counters that the score reads.
 * Each test creates its objects and calls Load, then calls public methods, sends trigger messages
 * or advances time with Run and Host.Step. It then checks HUD text, which objects are active,
 * PlayerPrefs and PlayGamesPlatform state.
 */
using System;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The level HUD, its score screen and posting, and what the player picks up and walks through.</summary>
public class HudAndPlayerTests : SceneTest
{
	/// <summary>A level's camera, event system and GUI with every field assigned; its objects start hidden.</summary>
	GUIManager Hud()
	{
		// A camera tagged MainCamera and an EventSystem are created alongside the GUI, as a level
		// would have them.
		Make("Camera", typeof(Camera)).tag = "MainCamera";
		Make("Events", typeof(EventSystem));
		GUIManager gui = Make<GUIManager>("GUI");
		// Walks the public instance fields by reflection. Fields whose name ends in Sfx are
		// skipped, and fields of any type not matched below also stay at their default.
		foreach (FieldInfo f in typeof(GUIManager).GetFields())
		{
			Type t = f.FieldType;
			if (f.Name.EndsWith("Sfx"))
			{
				continue;
			}
			if (t == typeof(GameObject))
			{
				// Each GameObject field gets its own object named after the field, made inactive
				// so a test can see which ones the GUI shows.
				GameObject go = Make(f.Name);
				go.SetActive(false);
				f.SetValue(gui, go);
			}
			else if (t == typeof(ProgressBar[]))
			{
				// Bar order matters: tests read HealthBars[0] and DrunkenessBars[0] as Player1's
				// bar and index 1 as Player2's.
				f.SetValue(gui, new[] { Bar("Player1"), Bar("Player2") });
			}
			else if (t == typeof(Sprite))
			{
				f.SetValue(gui, new Sprite());
			}
			else if (typeof(Component).IsAssignableFrom(t))
			{
				// Any component type gets a fresh object carrying that component, so a Text field,
				// for example, ends up with a real Text.
				f.SetValue(gui, Make(f.Name, t).GetComponent(t));
			}
		}
		// The post button needs a Button so the posting test can read its interactable flag.
		gui.highscorePostButton.AddComponent<Button>();
		return gui;
	}

	/// <summary>
	/// The HUD only moves the bar whose PlayerID matches the ID passed to UpdateHealthBar.
	/// </summary>
	ProgressBar Bar(string player)
	{
		ProgressBar bar = Make<ProgressBar>();
		bar.PlayerID = player;
		return bar;
	}

	/// <summary>Player1, walking at 6, with a collider to enter triggers.</summary>
	GameObject Player(params Type[] more)
	{
		// Extra component types are appended to the base set, for example
		// Player(typeof(CharacterJump)) in the achievement test.
		GameObject p = Make("Player", new[] { typeof(Character), typeof(CorgiController), typeof(CharacterHorizontalMovement), typeof(BoxCollider2D), typeof(Health) }.Concat(more).ToArray());
		p.GetComponent<Character>().CharacterType = Character.CharacterTypes.Player;
		p.GetComponent<Character>().PlayerID = "Player1";
		// Speed 6 is the baseline the drunkenness and crowd tests compare against: 6.2 when drunk
		// and 6.5 when super-drunk.
		p.GetComponent<CharacterHorizontalMovement>().MovementSpeed = 6;
		return p;
	}

	/// <summary>
	/// Adds the drunkenness component to the player, with a hidden effect object assigned.
	/// </summary>
	Drunkeness Drunk(GameObject player)
	{
		Drunkeness d = player.AddComponent<Drunkeness>();
		d.DrunkenessEffect = Make("Bubbles");
		d.DrunkenessEffect.SetActive(false);
		return d;
	}

	/// <summary>
	/// Simulates a trigger entry by sending OnTriggerEnter2D to the item's object, with the
	/// player's BoxCollider2D as the argument. No physics step is involved, so each call is one
	/// entry.
	/// </summary>
	static void Enter(Component item, GameObject player) => item.gameObject.SendMessage("OnTriggerEnter2D", player.GetComponent<BoxCollider2D>());

	static float Speed(GameObject player) => player.GetComponent<CharacterHorizontalMovement>().MovementSpeed;

	/// <summary>A level with its player: 87 health, 3 enemies killed, the vinyl found, stars at 300/600/2000.</summary>
	GUIManager Level(LEVEL level, int coins, int health, int deaths)
	{
		GUIManager gui = Hud();
		LevelManager lm = Make<LevelManager>();
		lm.isLevel = level;
		lm.vinylUnlocked = true;
		(lm.minimumScoreForBronzeStar, lm.minimumScoreForSilverStar, lm.minimumScoreForGoldStar) = (300, 600, 2000);
		GameObject p = Player();
		// Health 87 appears as life 8 (x 008) on the score screen.
		p.GetComponent<Health>().InitialHealth = health;
		lm.Players.Add(p.GetComponent<Character>());
		// These counters are what the evaluation reads. At 10 points per coin, 12 coins give 120
		// and 30 coins give 300.
		GameManager.Instance.Points = coins;
		GameManager.Instance.currentEnemiesKilled = 3;
		GameManager.Instance.currentDeaths = deaths;
		Load();
		return gui;
	}

	/// <summary>Level end at the given time: the score screen counts, or is skipped after a second.</summary>
	static void Evaluate(GUIManager gui, int minutes, int seconds, bool skip)
	{
		// The timer is set directly, so the time bonus depends only on these arguments. 4:20 earns
		// 200 and 5:00 earns nothing, which is 5 points per second under five minutes.
		gui.RefreshTimer(minutes, seconds);
		gui.SetHighscorePause(true);
		gui.StartScoreEvaluation();
		// Without skipping, 20 s lets the counting finish on its own. With skipping it is cut off
		// after one second, and both paths must end on the same screen.
		Run(skip ? 1 : 20);
		if (skip)
		{
			gui.skipHighscoreCounting();
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void HudShowsValuesAndSwitchesLayouts(bool fourThree)
	{
		if (fourThree)
		{
			Host.SetScreen(1024, 768);
		}
		PlayerPrefs.SetString("CurrentCharacter", "NakedFips");
		GUIManager gui = Hud();
		(gui.Joystick.alpha, gui.Buttons.alpha, gui.Buttons_4_3.alpha) = (0.6f, 0.8f, 0.7f);
		GameManager.Instance.Points = 42;
		Load();
		// Points are padded to three digits after "x ".
		Assert.Equal("x 042", gui.PointsText.text);
		// CurrentCharacter NakedFips selects the fipsHead sprite for the HUD head.
		Assert.Same(gui.fipsHead, gui.hudHead.sprite);

		GameManager.Instance.StartTimerForDialog();
		// 65.5 s shows as 01:05: whole minutes and seconds, with the half second dropped.
		Run(65.5f);
		Assert.Equal("01:05", gui.TimerText.text);

		// Only the Player1 bar moves: 5 on a range of 0 to 10 gives 0.5, and Player2 stays at 0.
		gui.UpdateHealthBar(5, 0, 10, "Player1");
		Assert.Equal((0.5f, 0f), (gui.HealthBars[0].BarProgress, gui.HealthBars[1].BarProgress));
		// Boss health is ignored until the boss bar is made active. Afterwards, 2 on a range of 0
		// to 10 gives 0.2.
		gui.UpdateBossHealth(2, 0, 10);
		Assert.Equal(0f, gui.BossHealthBar.BarProgress);
		gui.SetBossHealthActive(true);
		gui.UpdateBossHealth(2, 0, 10);
		Assert.Equal(0.2f, gui.BossHealthBar.BarProgress);

		gui.SetMobileControlsActive(false);
		gui.SetMobileControlsActive(true, InputManager.MovementControls.Arrows);
		gui.setButtonsForIngame();
		gui.SetDrunkButton(true);
		// The 1024x768 screen selects the _4_3 set. Each pair is (shown, hidden) for the layout
		// under test.
		var (buttons, otherButtons) = fourThree ? (gui.Buttons_4_3, gui.Buttons) : (gui.Buttons, gui.Buttons_4_3);
		var (arrows, otherArrows) = fourThree ? (gui.Arrows_4_3, gui.Arrows) : (gui.Arrows, gui.Arrows_4_3);
		var (jump, otherJump) = fourThree ? (gui.JumpButtonObject_4_3, gui.JumpButtonObject) : (gui.JumpButtonObject, gui.JumpButtonObject_4_3);
		// Buttons keep the alpha of their own layout, while the arrows end at 0.6, the value given
		// only to the joystick.
		Assert.Equal(fourThree ? 0.7f : 0.8f, buttons.alpha);
		Assert.Equal(0.6f, arrows.alpha);
		Assert.True(buttons.gameObject.activeSelf && arrows.gameObject.activeSelf && jump.activeSelf);
		Assert.False(otherButtons.gameObject.activeSelf || otherArrows.gameObject.activeSelf || otherJump.activeSelf || gui.Joystick.gameObject.activeSelf);
		Assert.Same(fourThree ? gui.DrunkButton_4_3 : gui.DrunkButton, gui.getDrunkButton());
		Assert.True(gui.getDrunkButton().activeSelf);
		Assert.False((fourThree ? gui.DrunkButton : gui.DrunkButton_4_3).activeSelf);

		// Losing focus in game pauses and clears movement input: the horizontal 1 set here reads 0
		// afterwards.
		InputManager.Instance.SetHorizontalMovement(1);
		gui.gameObject.SendMessage("OnApplicationFocus", false);
		Assert.True(GameManager.Instance.Paused);
		Assert.Equal(0f, InputManager.Instance.PrimaryMovement.x);
		GameManager.Instance.UnPause();
		// In the video button layout, losing focus no longer pauses. The jump button is hidden and
		// the current layout's video skip button is shown.
		gui.setButtonsForVideo();
		gui.gameObject.SendMessage("OnApplicationFocus", false);
		Assert.False(GameManager.Instance.Paused);
		Assert.False(jump.activeSelf);
		Assert.True((fourThree ? gui.VideoClipButtonObject_4_3 : gui.VideoClipButtonObject).activeSelf);
	}

	[Fact]
	public void WithoutTheFourThreeLayoutsANarrowScreenShowsTheDefaultControls()
	{
		Host.SetScreen(1024, 768);
		GUIManager gui = Hud();
		(gui.Arrows_4_3, gui.Buttons_4_3) = (null, null);
		Load();
		gui.SetMobileControlsActive(true, InputManager.MovementControls.Arrows);
		Assert.True(gui.Arrows.gameObject.activeSelf && gui.Buttons.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ScoreScreenSumsStarsAndRecord(bool skip)
	{
		GUIManager gui = Level(LEVEL.LEVEL1, 12, 87, 1);
		Evaluate(gui, 4, 20, skip);
		Text[] lines = { gui.highscoreCoinsText, gui.highscoreTimeText, gui.highscoreEnemyText, gui.highscoreLifeText, gui.highscoreVinylText, gui.highscoreDeathsText, gui.highscoreScoreText };
		// 12 coins 120 + 40 s under the limit 200 + 3 enemies 150 + life 8 200 + vinyl 100 - 1 death 150
		Assert.Equal("x 012|04:20|x 003|x 008|x 001|x 001|PUNKTESTAND: 00620", string.Join("|", lines.Select(l => l.text)));
		Assert.All(lines, l => Assert.True(l.gameObject.activeSelf));
		Assert.Equal(620, gui.getFinalHighscore());
		// 620 reaches bronze at 300 and silver at 600 but not gold at 2000. The skip button is
		// gone once counting ends.
		Assert.True(gui.highscoreBronzeImage.activeSelf && gui.highscoreSilverImage.activeSelf);
		Assert.False(gui.highscoreGoldImage.activeSelf || gui.highscoreSkipButton.activeSelf);
		Assert.True(gui.highscoreContinueButton.activeSelf && gui.highscorePostButton.activeSelf && gui.highscoreNewRecordImage.activeSelf);
		// Stars and the record are stored in PlayerPrefs under keys prefixed with the level name,
		// and gold stays 0.
		Assert.Equal((620, 1, 0), (PlayerPrefs.GetInt("LEVEL1_highscore"), PlayerPrefs.GetInt("LEVEL1_Silver"), PlayerPrefs.GetInt("LEVEL1_Gold")));
		// The player stays frozen while the score screen is up.
		Assert.Equal(CharacterStates.CharacterConditions.Frozen, LevelManager.Instance.Players[0].ConditionState.CurrentState);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ScoreBelowZeroIsNotPostedAndATieIsNoRecord(bool skip)
	{
		PlayerPrefs.SetString("CurrentLanguage", "EN");
		// 3 enemies 150 + vinyl 100 - 3 deaths 450, no life, no time bonus
		GUIManager gui = Level(LEVEL.LEVEL4, 0, 9, 3);
		Evaluate(gui, 5, 0, skip);
		// The total -200 keeps its sign and is padded to five digits. A negative score gets no
		// post button, no record, no bronze and no stored highscore.
		Assert.Equal("SCORE: -00200", gui.highscoreScoreText.text);
		Assert.False(gui.highscorePostButton.activeSelf || gui.highscoreNewRecordImage.activeSelf || gui.highscoreBronzeImage.activeSelf);
		Assert.False(PlayerPrefs.HasKey("LEVEL4_highscore"));

		// With a stored 100 and 30 coins, -200 + 300 = 100 only ties the record. Posting is
		// offered, but no new record is shown.
		PlayerPrefs.SetInt("LEVEL4_highscore", 100);
		GameManager.Instance.Points = 30;
		Evaluate(gui, 5, 0, skip);
		Assert.Equal("SCORE: 00100", gui.highscoreScoreText.text);
		Assert.True(gui.highscorePostButton.activeSelf);
		Assert.False(gui.highscoreNewRecordImage.activeSelf);
	}

	[Fact]
	public void ScoreReachesTheLevelsBoardAfterConsentAskedOnce()
	{
		GUIManager gui = Level(LEVEL.LEVEL2, 12, 87, 1);
		HighscorePosting posting = Make<HighscorePosting>();
		Evaluate(gui, 4, 20, true);

		// The first preparePosting shows the consent dialog and posts nothing. Only
		// postHighscoreFirstTime reports 620 to the level 2 board, then hides the dialog and
		// disables the post button.
		posting.preparePosting();
		Assert.True(gui.highscorePostScoreDialog.activeSelf);
		Assert.Empty(PlayGamesPlatform.Instance.ReportedScores);
		posting.postHighscoreFirstTime();
		Assert.Equal(620, PlayGamesPlatform.Instance.ReportedScores["LEADERBOARD_ID_LEVEL_2"]);
		Assert.False(gui.highscorePostScoreDialog.activeSelf);
		Assert.False(gui.highscorePostButton.GetComponent<Button>().interactable);

		// Consent is asked only once: a second preparePosting shows no dialog, and Play Games is
		// the active Social platform.
		posting.preparePosting();
		Assert.False(gui.highscorePostScoreDialog.activeSelf);
		Assert.Same(PlayGamesPlatform.Instance, Social.Active);
	}

	[Fact]
	public void EachLevelButThreeAndSevenHasItsBoardAndARefusedSignInPostsNothing()
	{
		Hud();
		LevelManager lm = Make<LevelManager>();
		HighscorePosting posting = Make<HighscorePosting>();
		Load();
		// With sign-in refused, postHighscore reports nothing.
		PlayGamesPlatform.Instance.RefuseSignIn = true;
		lm.isLevel = LEVEL.LEVEL1;
		posting.postHighscore();
		Assert.Empty(PlayGamesPlatform.Instance.ReportedScores);

		PlayGamesPlatform.Instance.RefuseSignIn = false;
		// Board IDs follow LEADERBOARD_ID_LEVEL_n, and NONE, LEVEL3 and LEVEL7 have no board.
		// ReportedScores is keyed by board ID, so its count of 8 is the number of distinct boards
		// posted to.
		foreach (LEVEL level in Enum.GetValues<LEVEL>())
		{
			lm.isLevel = level;
			posting.postHighscore();
			bool none = level is LEVEL.NONE or LEVEL.LEVEL3 or LEVEL.LEVEL7;
			Assert.Equal(none ? null : "LEADERBOARD_ID_" + level.ToString().Replace("LEVEL", "LEVEL_"), posting.getLeaderboardID(level));
		}
		Assert.Equal(8, PlayGamesPlatform.Instance.ReportedScores.Count);
	}

	[Fact]
	public void DrinksMakeDrunkUntilTheButtonStartsSuperDrunkAndPuke()
	{
		GUIManager gui = Hud();
		GameObject p = Player(typeof(CharacterHandleWeapon));
		Drunkeness d = Drunk(p);
		p.GetComponent<CharacterHandleWeapon>().CurrentWeapon = Make("FlaskWeapon", typeof(Weapon), typeof(Flask)).GetComponent<Weapon>();
		Drink[] drinks = { Make<Drink>("Beer"), Make<Drink>("Wine") };
		foreach (Drink drink in drinks)
		{
			(drink.DrunkenessToAdd, drink.FlasksToAdd) = (70, 2);
			drink.gameObject.AddComponent<Rigidbody2D>();
		}
		Load();
		Character c = p.GetComponent<Character>();
		Health health = p.GetComponent<Health>();

		// Entering the same beer twice counts once: drunkenness is 70, not 140, and flasks are 2,
		// not 4.
		Enter(drinks[0], p);
		Enter(drinks[0], p);
		Assert.Equal((70f, CharacterStates.CharacterConditions.Drunk), (d.CurrentDrunkeness, c.ConditionState.CurrentState));
		// 70 drunkenness raises speed from 6 to 6.2 and fills the first bar to 0.7, that is 70 of
		// 100.
		Assert.Equal(6.2f, Speed(p), 4);
		Assert.Equal(0.7f, gui.DrunkenessBars[0].BarProgress, 4);
		Assert.Equal("x 002", gui.FlasksText.text);
		// The picked drink disappears only after a short delay and is gone by 0.3 s.
		Run(0.3f);
		Assert.False(drinks[0].gameObject.activeSelf);

		// Wine adds 70 more, but drunkenness caps at 100. Flasks reach 4 and the drunk button
		// appears.
		Enter(drinks[1], p);
		Assert.Equal(100f, d.CurrentDrunkeness);
		Assert.Equal("x 004", gui.FlasksText.text);
		Assert.True(gui.DrunkButton.activeSelf);

		// One frame of the drunk button starts super-drunk: speed 6.5, invulnerable, and the
		// button hidden.
		InputManager.Instance.DrunkButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		Host.Step(1f / 60);
		Assert.Equal(CharacterStates.CharacterConditions.SuperDrunk, c.ConditionState.CurrentState);
		Assert.Equal(6.5f, Speed(p), 4);
		Assert.True(health.SpecialAbilityInvulnerable);
		Assert.False(gui.DrunkButton.activeSelf);
		// Puke readiness waits for the ground. 5.5 s airborne is not enough, and the first
		// grounded frame sets it and empties drunkenness.
		Run(5.5f);
		Assert.False(c.IsPukeReady);
		p.GetComponent<CorgiController>().State.IsGrounded = true;
		Host.Step(1f / 60);
		Assert.True(c.IsPukeReady);
		Assert.Equal(0f, d.CurrentDrunkeness);
		Assert.Equal(0f, gui.DrunkenessBars[0].BarProgress, 4);

		// After stopping super-drunk with health at 3, puke readiness and invulnerability are over
		// within 2.1 s. Speed is back at 6 and health at 10.
		health.CurrentHealth = 3;
		p.SendMessage("stopSuperDrunkeness");
		Run(2.1f);
		Assert.False(c.IsPukeReady || health.SpecialAbilityInvulnerable);
		Assert.Equal((6f, 10), (Speed(p), health.CurrentHealth));
	}

	[Fact]
	public void DrunkennessTiersAndItsMaximum()
	{
		GUIManager gui = Hud();
		GameObject p = Player(typeof(CharacterHandleWeapon));
		Drunkeness d = Drunk(p);
		Drink drink = Make<Drink>();
		(drink.DrunkenessToAdd, drink.doSpinOnPickup) = (66, false);
		Load();
		CharacterStates.CharacterConditions State() => p.GetComponent<Character>().ConditionState.CurrentState;

		// A drink picked with no weapon equipped adds no flask, and is gone.
		Enter(drink, p);
		Assert.False(drink.gameObject.activeSelf);
		Assert.Equal(66f, d.CurrentDrunkeness);
		// 66 stays Normal, and one more point, making 67, turns the character Drunk.
		Assert.Equal(CharacterStates.CharacterConditions.Normal, State());
		d.GetDrunkeness(1, null);
		Assert.Equal(CharacterStates.CharacterConditions.Drunk, State());
		// Overshooting by 500 still stops at 100, which fills the bar to 1 and shows the drunk
		// button.
		d.GetDrunkeness(500, null);
		d.GetDrunkeness(1, null);
		Assert.Equal(100f, d.CurrentDrunkeness);
		Assert.Equal(1f, gui.DrunkenessBars[0].BarProgress);
		Assert.True(gui.DrunkButton.activeSelf);

		// Stopped at once while super-drunk: the next drinks count again.
		InputManager.Instance.DrunkButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		Host.Step(1f / 60);
		// Stopping right after super-drunk starts resets drunkenness, so 70 more gives Drunk again
		// with speed 6.2.
		d.InstantlyStopDrunkeness();
		d.GetDrunkeness(70, null);
		Assert.Equal(CharacterStates.CharacterConditions.Drunk, State());
		Assert.Equal(6.2f, Speed(p), 4);
	}

	[Fact]
	public void RocketCoinBoostsForItsTimeButNotPastTheCap()
	{
		GameObject p = Player();
		RocketCoin[] coins = { Make<RocketCoin>(), Make<RocketCoin>() };
		foreach (RocketCoin coin in coins)
		{
			(coin.SpeedToAdd, coin.TimeOfBoost) = (1, 2);
		}
		// With a base speed of 1.5, one coin gives 1.5 + 1 = 2.5.
		p.GetComponent<CharacterHorizontalMovement>().MovementSpeed = 1.5f;
		Load();

		Enter(coins[0], p);
		Assert.Equal(2.5f, Speed(p));
		Assert.False(coins[0].gameObject.activeSelf);
		Run(1);
		// A second coin one second later neither stacks nor extends the boost. Speed stays 2.5,
		// falls back to 1.5 by 2.1 s (two seconds after the first coin) and stays there.
		Enter(coins[1], p);
		Assert.Equal(2.5f, Speed(p));
		Run(1.1f);
		Assert.Equal(1.5f, Speed(p));
		Run(1);
		Assert.Equal(1.5f, Speed(p));
	}

	[Fact]
	public void SurfaceModifierPushesBlocksAndRestoresButIgnoresEnemies()
	{
		Hud();
		GameObject p = Player(typeof(Animator));
		Drunkeness d = Drunk(p);
		SurfaceModifier crowd = Make<SurfaceModifier>();
		crowd.AddedForce = new Vector2(3, 2);
		// All four flags are set: velocity is set rather than added, input is blocked, the
		// animator is updated and facing is forced left.
		crowd.setForceInsteadOfAdd = crowd.blockInput = crowd.updateAnimator = crowd.forceDirection = true;
		crowd.forcedFaceDirection = Character.FacingDirections.Left;
		GameObject enemy = Make("Enemy", typeof(CorgiController), typeof(BoxCollider2D));
		enemy.layer = LayerMask.NameToLayer("Enemies");
		Load();
		// The player is drunk at 70, so the speed restored on exit is the drunk speed 6.2.
		d.GetDrunkeness(70, null);
		CorgiController controller = p.GetComponent<CorgiController>();
		CharacterHorizontalMovement move = p.GetComponent<CharacterHorizontalMovement>();
		float jump = Mathf.Sqrt(2 * 2 * 30);

		// Two stays with set-force leave the speed at (3, jump), not doubled. Once adding is on, a
		// third stay adds another (3, jump).
		crowd.OnTriggerStay2D(p.GetComponent<BoxCollider2D>());
		crowd.OnTriggerStay2D(p.GetComponent<BoxCollider2D>());
		Assert.Equal(new Vector2(3, jump), controller.Speed);
		Assert.True(move.ignoreInput && p.GetComponent<Animator>().GetBool("OnCrowd"));
		Assert.False(p.GetComponent<Character>().IsFacingRight);
		crowd.setForceInsteadOfAdd = false;
		crowd.OnTriggerStay2D(p.GetComponent<BoxCollider2D>());
		Assert.Equal(new Vector2(6, 2 * jump), controller.Speed);

		// Exit restores the drunk speed 6.2, overwriting the 1 set just before.
		move.MovementSpeed = 1;
		crowd.OnTriggerExit2D(p.GetComponent<BoxCollider2D>());
		Assert.False(move.ignoreInput || p.GetComponent<Animator>().GetBool("OnCrowd"));
		Assert.Equal(6.2f, move.MovementSpeed, 4);

		// A controller on the Enemies layer is not pushed.
		crowd.OnTriggerStay2D(enemy.GetComponent<BoxCollider2D>());
		Assert.Equal(Vector2.zero, enemy.GetComponent<CorgiController>().Speed);
	}

	[Fact]
	public void AchievementRulesCountPlayerJumpsPickupsLevelEndAndDeath()
	{
		AchievementRules rules = Make<AchievementRules>();
		GameObject p = Player(typeof(CharacterJump));
		CharacterJump enemyJump = Make("Enemy", typeof(Character), typeof(CorgiController), typeof(CharacterJump)).GetComponent<CharacterJump>();
		Coin coin = Make<Coin>();
		Stimpack stimpack = Make<Stimpack>();
		Load();

		// Two player jumps count. The enemy's jump and the jump after the rules are disabled do
		// not, so JumpAround ends at 2.
		p.GetComponent<CharacterJump>().JumpStart();
		p.GetComponent<CharacterJump>().JumpStart();
		enemyJump.JumpStart();
		// The coin counts once toward MoneyMoneyMoney. The stimpack, level end and player death
		// make up the three unlocked achievements.
		Enter(coin, p);
		Enter(stimpack, p);
		MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.LevelEnd));
		MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.PlayerDeath));
		rules.enabled = false;
		p.GetComponent<CharacterJump>().JumpStart();

		Assert.Equal((2, 1), (MMAchievementManager.Progress["JumpAround"], MMAchievementManager.Progress["MoneyMoneyMoney"]));
		Assert.Equal(new[] { "DeathIsOnlyTheBeginning", "Medic", "PrincessInAnotherCastle" }, MMAchievementManager.Unlocked.OrderBy(a => a));
	}
}
