/*
 * Runs the scene's on-screen interface from one component derived from the Singleton base: HUD
 * texts and progress bars, the pause, death and highscore screens, and the mobile touch controls.
 * Awake picks a narrow or wide layout from the main camera's aspect ratio, and every method that
 * shows controls or interaction buttons uses the _4_3 variants when the layout is narrow. The
 * end-of-level flow starts with RefreshTimer, which stores the last shown time.
 * StartScoreEvaluation then launches the countScore coroutine, which animates each score category
 * and stores final totals that skipHighscoreCounting can show at once. Both paths finish with
 * calculateRatingStars and checkForNewRecord, which write medals and the level record to
 * PlayerPrefs. The setButtonsFor methods swap interaction buttons and set noPauseActivation, which
 * the application focus and pause handlers read before pausing the game automatically.
 */
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this class to a scene and it'll act as the GUI manager : update the heads up display, display pause screen... Can get messages too, to show on screen.
	/// </summary>
	public class GUIManager : Singleton<GUIManager>
	{
		/// HUD (GO)
		public GameObject HUD;
		/// Healthbar(s)
		public ProgressBar[] HealthBars;			
		/// JetPackFuelBar(s)
		public ProgressBar[] JetPackBars;
        /// DrunkennessBars(s)
        public ProgressBar[] DrunkenessBars;
        /// Pause screen.
        public GameObject PauseScreen;

        /// continue button of the pause screen
        public UnityEngine.UI.Button PauseScreenContinueButton;

        /// Highscore screen.
        public GameObject HighscoreScreen;

        /// highscoreGUI
        public UnityEngine.UI.Text highscoreCoinsText;
        /// <summary>
        /// These texts are filled by countScore and skipHighscoreCounting. Coins, enemies, life,
        /// vinyl and deaths use the "x 000" format, time uses "mm:ss", and the score is sumPrefix
        /// followed by five digits.
        /// </summary>
        public UnityEngine.UI.Text highscoreTimeText;
        public UnityEngine.UI.Text highscoreLifeText;
        public UnityEngine.UI.Text highscoreDeathsText;
        public UnityEngine.UI.Text highscoreVinylText;
        public UnityEngine.UI.Text highscoreEnemyText;
        public UnityEngine.UI.Text highscoreScoreText;
        /// <summary>
        /// Star images are only ever switched on in this class, by countScore or
        /// skipHighscoreCounting, and only once the matching highscore Reached flag has been set.
        /// </summary>
        public GameObject highscoreBronzeImage;
        public GameObject highscoreSilverImage;
        public GameObject highscoreGoldImage;
        /// <summary>
        /// The skip button is visible while counting runs. When counting ends or is skipped, the
        /// continue button replaces it, and the post button appears only when the total is above
        /// zero.
        /// </summary>
        public GameObject highscoreContinueButton;
        public GameObject highscorePostButton;
        public GameObject highscoreSkipButton;
        /// <summary>
        /// Prefab whose AudioSource clip is spawned through SoundManager once per counting tick.
        /// Its clip length is passed along with this object's position and rotation.
        /// </summary>
        public GameObject highscoreCountingSfx;
        /// <summary>
        /// Switched on by checkForNewRecord when a score beats the stored level record.
        /// </summary>
        public GameObject highscoreNewRecordImage;
        /// <summary>
        /// showHighscorePostDialog shows this dialog and, on Android and iPhone, picks which of the
        /// two platform icons below is visible.
        /// </summary>
        public GameObject highscorePostScoreDialog;
        public GameObject highscorePostScoreDialogGameCenterIcon;
        public GameObject highscorePostScoreDialogPlayGamesIcon;
        public GameObject highscorePostScoreGameCenterInformation;
        public GameObject highscorePostScorePlayGamesInformation;
        public GameObject highscorePostFailedInformation;
        /// <summary>
        /// setOutroVideoZoneActive activates this object after hiding the highscore screen.
        /// </summary>
        public GameObject outroVideoZone;

        /// callbackObjects for all Interactionbuttons
        public GameObject JumpButtonObject;
        /// <summary>
        /// Each interaction button has a twin with the _4_3 suffix. The setButtonsFor methods and
        /// deactivateInteractionButtons touch only the twins when isFourToThree is true and
        /// Buttons_4_3 is assigned, and only the plain set otherwise.
        /// </summary>
        public GameObject JumpButtonObject_4_3;
        public GameObject FlaskButtonObject;
        public GameObject FlaskButtonObject_4_3;
        public GameObject SuperDrunkButtonObject;
        public GameObject SuperDrunkButtonObject_4_3;
        public GameObject ArrowButtonObject;
        public GameObject ArrowButtonObject_4_3;
        public GameObject VideoClipButtonObject;
        public GameObject VideoClipButtonObject_4_3;
        /// <summary>
        /// Toggled only by SetDialogButtonActive.
        /// </summary>
        public GameObject DialogButton;

        /// bossEnding
        public GameObject bossEndingDialogObject;
        public DialogueZoneEnd bossEndingDialog;

        /// deathSplash
        public GameObject deathSplash;

        /// starSfx
        public GameObject starSfx;

        /// time splash image sequence
		public GameObject TimeSplash;        
		/// the buttons to display when using mobile controls
		public CanvasGroup Buttons;
        /// <summary>
        /// Canvas groups used instead of Buttons and Arrows on narrow screens.
        /// SetMobileControlsActive keeps the unused variant of each pair switched off.
        /// </summary>
        public CanvasGroup Buttons_4_3;
        public CanvasGroup Arrows;
        public CanvasGroup Arrows_4_3;
        /// the joystick to display when using mobile controls
        public CanvasGroup Joystick;
		/// the text showing the points of the player
		public Text PointsText;
        /// the text showing the flasks of the player
        public Text FlasksText;
        /// the text showing the timeleft of the level
        public Text TimerText;

        /// the black block to display when in intro cutscene
        public GameObject StartingBlackBlock;
        /// <summary>
        /// setVideoBlackBlock calls SetActive on this without a null check, so it must be assigned
        /// before that method is called.
        /// </summary>
        public GameObject VideoBlackBlock;

        /// <summary>
        /// Awake sets its sprite from the CurrentCharacter preference.
        /// </summary>
        public UnityEngine.UI.Image hudHead;

        /// <summary>
        /// hotzeHead is used for "Hotze" or "NakedHotze", and fipsHead for "Fips" or "NakedFips".
        /// Any other value leaves the sprite set in the scene.
        /// </summary>
        public Sprite hotzeHead;
        public Sprite fipsHead;

        /// The bossBar
        public GameObject BossHealth;
        /// <summary>
        /// UpdateBossHealth skips updates to this bar while BossHealth is inactive, but only when
        /// both fields are assigned.
        /// </summary>
        public ProgressBar BossHealthBar;

        /// the drunken effect button
        public GameObject DrunkButton;
        /// <summary>
        /// getDrunkButton and SetDrunkButton choose between the two by isFourToThree alone, without
        /// checking whether Buttons_4_3 is assigned.
        /// </summary>
        public GameObject DrunkButton_4_3;

        /// text of the current levelName
        public Text LevelText;

		/// <summary>
		/// Captured in Awake so SetMobileControlsActive can restore the designed opacity after it
		/// has set alpha to 0. The arrow groups reuse this value as well.
		/// </summary>
		protected float _initialJoystickAlpha;
        /// <summary>
        /// Read from Buttons_4_3 on narrow screens when that group is assigned, otherwise from
        /// Buttons. It stays 0 if Buttons is not assigned.
        /// </summary>
        protected float _initialButtonsAlpha;

        /// <summary>
        /// Written by RefreshTimer, and only when TimerText is assigned. StartScoreEvaluation
        /// passes these as the level time, so they stay 0 if the timer was never shown.
        /// </summary>
        protected int lastDisplayedSeconds;
        protected int lastDisplayedMinutes;
        /// <summary>
        /// Set to true by calculateRatingStars and never reset in this class, so they keep their
        /// value for the life of this instance.
        /// </summary>
        protected bool highscoreBronzeReached;
        protected bool highscoreSilverReached;
        protected bool highscoreGoldReached;

        /// <summary>
        /// Assigned at the start of countScore, before any animation runs, and returned by
        /// getFinalHighscore.
        /// </summary>
        protected int finalHighscore;

        /// <summary>
        /// True while a video or dialog is running or the interaction buttons are off. While it is
        /// true, the focus and pause handlers do not pause the game.
        /// </summary>
        [HideInInspector]
        public bool noPauseActivation;

        /// <summary>
        /// Set once in Awake. It is true when the camera aspect is below 1.4.
        /// </summary>
        private bool isFourToThree = false;
        /// <summary>
        /// Handle that skipHighscoreCounting uses to stop counting. It stays set after the
        /// coroutine ends, so a later skip still runs and reapplies the final values.
        /// </summary>
        private Coroutine tempHighscoreRoutine;

        /// <summary>
        /// Final counts and total, computed up front by countScore so that a skip can show the end
        /// state immediately.
        /// </summary>
        private int tempSkipCoins;
        private int tempSkipMinutes;
        private int tempSkipSeconds;
        private int tempSkipLife;
        private int tempSkipEnemies;
        private int tempSkipVinylUnlocked;
        private int tempSkipDeaths;
        private int tempSkipSum;

        /// <summary>
        /// Set in Awake from CurrentLanguage: "SCORE: " for EN, and the German label for DE or any
        /// other value.
        /// </summary>
        private string sumPrefix = string.Empty;

        /// <summary>
        /// On awake, we initialize our various elements
        /// </summary>
        protected override void Awake()
		{
			// Runs the Singleton base's Awake before any state here is read.
			base.Awake ();
            // Needs an object tagged MainCamera that has a Camera component. Aspect is width
            // divided by height: 4:3 gives 1.333, which is below 1.4 and selects the narrow
            // layout, while 3:2 (1.5) and 16:9 (1.778) stay wide.
            Camera m_MainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
            float windowaspect = m_MainCamera.aspect;

            if (windowaspect < 1.4) {
                isFourToThree = true;
            }

            // Read before any control is hidden, so the designed alpha is kept for later restores.
            if (Joystick != null) {
                _initialJoystickAlpha = Joystick.alpha;
            }
            if (Buttons != null) {
                if (isFourToThree && Buttons_4_3 != null) {
                    _initialButtonsAlpha = Buttons_4_3.alpha;
                }else{
                    _initialButtonsAlpha = Buttons.alpha;
                }
            }

            if (hudHead != null) {
                // Compares the stored character name against both plain and Naked variants to
                // choose the HUD head sprite.
                if(PlayerPrefs.GetString("CurrentCharacter") == "Hotze" || PlayerPrefs.GetString("CurrentCharacter") == "NakedHotze"){
                    hudHead.sprite = hotzeHead;
                }else if(PlayerPrefs.GetString("CurrentCharacter") == "Fips" || PlayerPrefs.GetString("CurrentCharacter") == "NakedFips"){
                    hudHead.sprite = fipsHead;
                }
            }

            // Scales the EventSystem drag threshold by screen DPI relative to 160. A default of 10
            // on a 480 dpi screen becomes 30. Mathf.Max keeps it from dropping below the default
            // on low-DPI screens, or when Screen.dpi reports 0.
            int defaultDragThreshold = EventSystem.current.pixelDragThreshold;
            EventSystem.current.pixelDragThreshold = Mathf.Max(defaultDragThreshold, (int)(defaultDragThreshold * Screen.dpi / 160f));

            // Chooses the label placed before the score on the highscore screen.
            if(PlayerPrefs.GetString("CurrentLanguage") == "DE"){
                sumPrefix = "PUNKTESTAND: ";
            }else if(PlayerPrefs.GetString("CurrentLanguage") == "EN"){
                sumPrefix = "SCORE: ";
            }else{
                sumPrefix = "PUNKTESTAND: ";
            }
        }

        /// <summary>
        /// On start, we update our points
        /// </summary>
        protected virtual void Start()
		{
			// Makes the points text match GameManager's points as soon as the scene starts.
			RefreshPoints ();            
		}	

        /// <summary>
        /// When focus is lost and auto-pause is allowed and the game is not already paused,
        /// horizontal input is zeroed first so the character stops moving, and then the game
        /// pauses. Regaining focus forces fullscreen.
        /// </summary>
        void OnApplicationFocus(bool focus) {
            if (!focus) {
                if (!noPauseActivation && !GameManager.Instance.Paused) {
                    InputManager.Instance.SetHorizontalMovement(0);
                    GameManager.Instance.Pause();
                }
            }else{
                Screen.fullScreen = true;
            }
        }
        /// <summary>
        /// Same handling as OnApplicationFocus, for the application being paused and resumed.
        /// </summary>
        void OnApplicationPause (bool pause) {
            if (pause) {
                if (!noPauseActivation && !GameManager.Instance.Paused) {
                    InputManager.Instance.SetHorizontalMovement(0);
                    GameManager.Instance.Pause();
                }
            }else{
                Screen.fullScreen = true;
            }
        }

		/// <summary>
		/// Turns the HUD on or off 
		/// </summary>
		/// <param name="state">If set to <c>true</c> turns the HUD on.</param>
		public virtual void SetHUDActive(bool state)
		{
			// The HUD object is toggled as a GameObject. The four texts are enabled or disabled as
			// components, so their GameObjects stay active.
			if (HUD!=null)
			{
				HUD.SetActive(state);			
			}

            if (PointsText != null)
            {
                PointsText.enabled = state;
            }
            if (LevelText != null)
            {
                LevelText.enabled = state;
            }
            if (FlasksText != null)
            {
                FlasksText.enabled = state;
            }
            if (TimerText != null)
            {
                TimerText.enabled = state;
            }
		}

        public virtual void SetDialogButtonActive(bool state)
        {
            if (DialogButton != null)
            {
                DialogButton.SetActive(state);
            }
        }

        /// <summary>
        /// Toggles the same HUD object as SetHUDActive but leaves the four texts untouched.
        /// </summary>
        public virtual void SetAvatarActive(bool state)
        {
            if (HUD != null)
            {
                HUD.SetActive(state);
            }
        }
                
        /// <summary>
        /// Turns the mobile controls on or off
        /// </summary>
        /// <param name="state">If set to <c>true</c> turns these controls on.</param>
        public virtual void SetMobileControlsActive(bool state, InputManager.MovementControls movementControl =  InputManager.MovementControls.Joystick)
		{
            // Each group is shown only when state is true and movementControl selects it;
            // otherwise its alpha is set to 0 and it is deactivated. For example, state true with
            // Arrows hides the joystick, shows the arrows at _initialJoystickAlpha and shows the
            // buttons at _initialButtonsAlpha.
            if (Joystick!=null)
			{
                Joystick.gameObject.SetActive(state);
                // The group is first activated to match state, then turned off again if this
                // control type is not selected.
                if (state && movementControl == InputManager.MovementControls.Joystick)
                {
                    Joystick.alpha = _initialJoystickAlpha;
                }
                else
                {
                    Joystick.alpha = 0;
                    Joystick.gameObject.SetActive(false);
                }
			}
            if (Arrows != null)
            {
                // On narrow screens the _4_3 arrows follow state and the wide arrows are always
                // turned off. The wide branch below does the reverse.
                if (isFourToThree && Arrows_4_3 != null) {
                    Arrows_4_3.gameObject.SetActive(state);
                    Arrows.gameObject.SetActive(false);
                    if (state && movementControl == InputManager.MovementControls.Arrows)
                    {
                        // The arrows reuse the joystick's initial alpha, not an alpha of their
                        // own.
                        Arrows_4_3.alpha = _initialJoystickAlpha;
                    }
                    else
                    {
                        Arrows_4_3.alpha = 0;
                        Arrows_4_3.gameObject.SetActive(false);
                    }
                }else{
                    Arrows.gameObject.SetActive(state);
                    if (Arrows_4_3 != null) {
                        Arrows_4_3.gameObject.SetActive(false);
                    }
                    if (state && movementControl == InputManager.MovementControls.Arrows)
                    {
                        Arrows.alpha = _initialJoystickAlpha;
                    }
                    else
                    {
                        Arrows.alpha = 0;
                        Arrows.gameObject.SetActive(false);
                    }
                }
               
            }
            // Buttons ignore movementControl and follow state only, using the same narrow or wide
            // choice as the arrows.
            if (Buttons!=null)
			{
                if (isFourToThree && Buttons_4_3 != null) {
                    Buttons_4_3.gameObject.SetActive(state);
                    Buttons.gameObject.SetActive(false);
                    if (state)
                    {
                        Buttons_4_3.alpha = _initialButtonsAlpha;
                    }
                    else
                    {
                        Buttons_4_3.alpha = 0;
                        Buttons_4_3.gameObject.SetActive(false);
                    }
                }else{
                    Buttons.gameObject.SetActive(state);
                    if (Buttons_4_3 != null) {
                        Buttons_4_3.gameObject.SetActive(false);
                    }
                    if (state)
                    {
                        Buttons.alpha = _initialButtonsAlpha;
                    }
                    else
                    {
                        Buttons.alpha = 0;                        
                        Buttons.gameObject.SetActive(false);
                    }
                }
			}		
		}

		/// <summary>
		/// Turns the pause screen on or off
		/// </summary>
		/// <param name="state">If set to <c>true</c>, turns it on.</param>
		public virtual void SetPause(bool state)
		{
			// Select gives the continue button UI focus, so keyboard or gamepad navigation starts
			// on it.
			if (PauseScreen!=null)
			{
                PauseScreen.SetActive(state);

                if (state && PauseScreenContinueButton!=null){
                    PauseScreenContinueButton.Select();
                }
			}		
		}

        /// <summary>
        /// Shows or hides the death splash, if one is assigned.
        /// </summary>
        public virtual void SetDeathPause(bool state)
        {
            if (deathSplash != null)
            {
                deathSplash.SetActive(state);
            }
        }

        /// <summary>
        /// SetHighscorePause(true) must run before StartScoreEvaluation, which does nothing unless
        /// this screen is already active.
        /// </summary>
        public virtual void SetHighscorePause(bool state)
        {
            if (HighscoreScreen != null)
            {
                HighscoreScreen.SetActive(state);
            }
        }


        /// <summary>
        /// Starts counting the score when the highscore screen is shown
        /// </summary>
        public virtual void StartScoreEvaluation()
        {
            // Runs only when the highscore screen is active. It freezes characters, hides all
            // result texts and buttons for countScore to reveal, and starts counting with the
            // first player's health divided by 10 and the time last shown by RefreshTimer.
            if (HighscoreScreen != null)
            {
                if (HighscoreScreen.activeSelf) {
                    LevelManager.Instance.FreezeCharacters();
                    // These highscore fields are used without null checks, so every one of them
                    // must be assigned. countScore relies on highscoreSkipButton and the three
                    // star images in the same way.
                    this.highscoreCoinsText.gameObject.SetActive(false);
                    this.highscoreTimeText.gameObject.SetActive(false);
                    this.highscoreLifeText.gameObject.SetActive(false);
                    this.highscoreDeathsText.gameObject.SetActive(false);
                    this.highscoreVinylText.gameObject.SetActive(false);
                    this.highscoreEnemyText.gameObject.SetActive(false);
                    this.highscoreScoreText.gameObject.SetActive(false);
                    this.highscoreContinueButton.SetActive(false);
                    if (this.highscorePostButton != null) {
                        this.highscorePostButton.SetActive(false);
                    }

                    // The handle is stored so skipHighscoreCounting can stop this coroutine.
                    tempHighscoreRoutine = StartCoroutine(countScore(
                        GameManager.Instance.Points,
                        this.lastDisplayedMinutes,
                        this.lastDisplayedSeconds,
                        LevelManager.Instance.Players[0].GetComponent<Health>().CurrentHealth / 10,
                        GameManager.Instance.currentEnemiesKilled,
                        LevelManager.Instance.vinylUnlocked,
                        GameManager.Instance.currentDeaths
                    ));
                }
            }
        }

        /// <summary>
        /// Does nothing if counting was never started. Otherwise it stops the coroutine and fills
        /// every text with the final values countScore stored at its start. It then runs the star
        /// and record checks and plays the star sound once, if one is assigned, whatever the number
        /// of stars.
        /// </summary>
        public void skipHighscoreCounting() {
            if (tempHighscoreRoutine != null) {
                StopCoroutine(tempHighscoreRoutine);
                this.highscoreSkipButton.gameObject.SetActive(false);

                this.highscoreCoinsText.gameObject.SetActive(true);
                this.highscoreTimeText.gameObject.SetActive(true);
                this.highscoreLifeText.gameObject.SetActive(true);
                this.highscoreDeathsText.gameObject.SetActive(true);
                this.highscoreVinylText.gameObject.SetActive(true);
                this.highscoreEnemyText.gameObject.SetActive(true);
                this.highscoreScoreText.gameObject.SetActive(true);
                this.highscoreContinueButton.SetActive(true);

                // Shows final counts directly. For example, 12 coins shows "x 012", and 2 minutes
                // 30 seconds shows "02:30".
                this.highscoreCoinsText.text = tempSkipCoins.ToString ("x 000");
                this.highscoreTimeText.text = string.Format ("{0:00}:{1:00}", tempSkipMinutes, tempSkipSeconds);
                this.highscoreEnemyText.text = tempSkipEnemies.ToString ("x 000");
                this.highscoreLifeText.text = tempSkipLife.ToString ("x 000");
                this.highscoreVinylText.text = tempSkipVinylUnlocked.ToString ("x 000");
                this.highscoreDeathsText.text = tempSkipDeaths.ToString ("x 000");
                this.highscoreScoreText.text = sumPrefix + tempSkipSum.ToString("00000");

                // highscore post button and variable set    
                if (this.highscorePostButton != null && tempSkipSum > 0) {
                    this.highscorePostButton.SetActive(true);
                }

                // Stars must be evaluated first, because checkForNewRecord reads the Reached flags
                // to store medals.
                calculateRatingStars (tempSkipSum);
                checkForNewRecord (tempSkipSum);

                if(highscoreBronzeReached){
                    this.highscoreBronzeImage.SetActive(true);
                }
                if(highscoreSilverReached){
                    this.highscoreSilverImage.SetActive(true);
                }
                if(highscoreGoldReached){
                    this.highscoreGoldImage.SetActive(true);
                }
                if (this.starSfx != null)
                {
                    SoundManager.Instance.InstantiateAudioSource(this.starSfx, this.starSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
                }
            }
        }

        /// <summary>
        /// Computes every category score and the total before any animation, and stores them for a
        /// skip. It then reveals categories in a fixed order: coins, time, enemies, life, vinyl,
        /// deaths, then stars. Each tick raises the shown count by one and the running total by 10.
        /// </summary>
        private IEnumerator countScore(int coins, int minutes, int seconds, int life, int enemies, bool vinylUnlocked, int deaths){
            int scoreCoins = coins * 10;
            int scoreSeconds = calculateScoreForTime(minutes, seconds);
            int scoreLife = life * 25;
            int scoreEnemies = enemies * 50;

            int vinyl = 0;
            int scoreVinyl = 0;
            if(vinylUnlocked){
                vinyl = 1;
                scoreVinyl = 100;
            }

            int scoreDeaths = deaths * 150;

            // Worked example: 12 coins (120), 150 seconds against a 200 second limit (250), 3 life
            // (75), 4 enemies (200), vinyl unlocked (100) and 1 death (150). The total is 120 + 75
            // + 200 - 150 + 250 + 100 = 595.
            int scoreSum = scoreCoins + scoreLife + scoreEnemies - scoreDeaths + scoreSeconds + scoreVinyl;

            tempSkipCoins = coins;
            tempSkipMinutes = minutes;
            tempSkipSeconds = seconds;
            tempSkipLife = life;
            tempSkipEnemies = enemies;
            tempSkipVinylUnlocked = vinyl;
            tempSkipDeaths = deaths;
            tempSkipSum = scoreSum;

            finalHighscore = scoreSum;

            // Shown before the first wait, so the player can skip from the start of counting.
            this.highscoreSkipButton.gameObject.SetActive(true);

            // tmp variables for conting ingame
            int tempCoins = 0;
            int tempScoreCoins = 0;

            int tempSeconds = 0;
            int tempScoreSeconds = 0;

            int tempLife = 0;
            int tempScoreLife = 0;

            int tempEnemies = 0;
            int tempScoreEnemies = 0;

            int tempVinyl = 0;
            int tempScoreVinyl = 0;

            int tempDeaths = 0;
            int tempScoreDeaths = 0;

            int tempScoreSum = 0;

            // count time materials

            int displaySeconds = 0;
            int displayMinutes = 0;

            int secondsToReach = minutes * 60 + seconds;

            // Each WaitForSeconds lasts at least one frame, so the short per-tick waits below are
            // in practice limited by frame rate.
            yield return new WaitForSeconds (0.75f);
            this.highscoreScoreText.gameObject.SetActive(true);

            this.highscoreCoinsText.gameObject.SetActive(true);
            // This loop uses && while the others use ||. Since one coin is worth 10 points and
            // both counters advance together, they finish on the same tick. With 0 coins the loop
            // is skipped.
            while (tempCoins < coins && tempScoreCoins < scoreCoins) {
                if (tempCoins < coins) {
                    tempCoins++;
                    this.highscoreCoinsText.text = tempCoins.ToString ("x 000");
                }

                if(tempScoreCoins < scoreCoins){
                    tempScoreCoins += 10;
                    tempScoreSum += 10;
                    this.highscoreScoreText.text = sumPrefix + tempScoreSum.ToString("00000");
                }

                if (highscoreCountingSfx != null) {
                    SoundManager.Instance.InstantiateAudioSource (
                        this.highscoreCountingSfx,
                        this.highscoreCountingSfx.GetComponent<AudioSource> ().clip.length,
                        transform.position,
                        transform.rotation
                    );
                }

                yield return new WaitForSeconds (0.01f);
            }

            yield return new WaitForSeconds (0.75f);
            this.highscoreTimeText.gameObject.SetActive(true);

            // Runs until both the clock and the time score have finished. The clock wraps seconds
            // into minutes at 60, so 150 ticks end at "02:30" while the score keeps adding 10 per
            // tick until it reaches scoreSeconds.
            while (tempSeconds < secondsToReach || tempScoreSeconds < scoreSeconds) {
                if (tempSeconds < secondsToReach) {
                    tempSeconds++;
                    displaySeconds++;

                    if (displaySeconds == 60) {
                        displaySeconds = 0;
                        displayMinutes++;
                    }
                    string timeString = string.Format ("{0:00}:{1:00}", displayMinutes, displaySeconds);
                    this.highscoreTimeText.text = timeString;
                }

                if (tempScoreSeconds < scoreSeconds) {
                    tempScoreSeconds += 10;
                    tempScoreSum += 10;
                    this.highscoreScoreText.text = sumPrefix + tempScoreSum.ToString("00000");
                }

                if (highscoreCountingSfx != null) {
                    SoundManager.Instance.InstantiateAudioSource (
                        this.highscoreCountingSfx,
                        this.highscoreCountingSfx.GetComponent<AudioSource> ().clip.length,
                        transform.position,
                        transform.rotation
                    );
                }

                yield return new WaitForSeconds (0.01f);
            }

            yield return new WaitForSeconds (0.75f);
            this.highscoreEnemyText.gameObject.SetActive(true);

            while (tempEnemies < enemies || tempScoreEnemies < scoreEnemies) {
                // The count stops at enemies while the score continues. One enemy is worth 50
                // points, so the count stops after one tick while the score needs five.
                if (tempEnemies != enemies) {
                    tempEnemies++;
                    this.highscoreEnemyText.text = tempEnemies.ToString ("x 000");
                }

                if (tempScoreEnemies < scoreEnemies) {
                    tempScoreEnemies += 10;
                    tempScoreSum += 10;
                    this.highscoreScoreText.text = sumPrefix + tempScoreSum.ToString("00000");
                }

                if (highscoreCountingSfx != null) {
                    SoundManager.Instance.InstantiateAudioSource (
                        this.highscoreCountingSfx,
                        this.highscoreCountingSfx.GetComponent<AudioSource> ().clip.length,
                        transform.position,
                        transform.rotation
                    );
                }

                yield return new WaitForSeconds (0.05f);
            }

            yield return new WaitForSeconds (0.75f);
            this.highscoreLifeText.gameObject.SetActive(true);

            // Life points are 25 each and are added in steps of 10, so the score part can take
            // more ticks than the count.
            while (tempLife < life || tempScoreLife < scoreLife) {
                if (tempLife < life) {
                    tempLife++;
                    this.highscoreLifeText.text = tempLife.ToString ("x 000");
                }

                if (tempScoreLife < scoreLife) {
                    tempScoreLife += 10;
                    tempScoreSum += 10;
                    this.highscoreScoreText.text = sumPrefix + tempScoreSum.ToString("00000");
                }

                if (highscoreCountingSfx != null) {
                    SoundManager.Instance.InstantiateAudioSource (
                        this.highscoreCountingSfx,
                        this.highscoreCountingSfx.GetComponent<AudioSource> ().clip.length,
                        transform.position,
                        transform.rotation
                    );
                }

                yield return new WaitForSeconds (0.05f);
            }

            yield return new WaitForSeconds (0.75f);
            this.highscoreVinylText.gameObject.SetActive(true);

            // vinyl is 0 or 1. When the vinyl is unlocked its 100 points take ten ticks.
            while (tempVinyl < vinyl || tempScoreVinyl < scoreVinyl) {
                if (tempVinyl < vinyl) {
                    tempVinyl++;
                    this.highscoreVinylText.text = tempVinyl.ToString ("x 000");
                }

                if (tempScoreVinyl < scoreVinyl) {
                    tempScoreVinyl += 10;
                    tempScoreSum += 10;
                    this.highscoreScoreText.text = sumPrefix + tempScoreSum.ToString("00000");
                }


                if (highscoreCountingSfx != null) {
                    SoundManager.Instance.InstantiateAudioSource (
                        this.highscoreCountingSfx,
                        this.highscoreCountingSfx.GetComponent<AudioSource> ().clip.length,
                        transform.position,
                        transform.rotation
                    );
                }

                yield return new WaitForSeconds (0.05f);
            }

            yield return new WaitForSeconds (0.75f);
            this.highscoreDeathsText.gameObject.SetActive(true);

            // Deaths subtract 10 per tick, so the running total can go negative, and "00000" then
            // shows a leading minus sign, for example "-00150".
            while (tempDeaths < deaths || tempScoreDeaths < scoreDeaths) {
                if (tempDeaths < deaths) {
                    tempDeaths++;
                    this.highscoreDeathsText.text = tempDeaths.ToString ("x 000");
                }

                if (tempScoreDeaths < scoreDeaths) {
                    tempScoreDeaths += 10;
                    tempScoreSum -= 10;
                    this.highscoreScoreText.text = sumPrefix + tempScoreSum.ToString("00000");
                }

                if (highscoreCountingSfx != null) {
                    SoundManager.Instance.InstantiateAudioSource (
                        this.highscoreCountingSfx,
                        this.highscoreCountingSfx.GetComponent<AudioSource> ().clip.length,
                        transform.position,
                        transform.rotation
                    );
                }

                yield return new WaitForSeconds (0.05f);
            }

            yield return new WaitForSeconds (0.75f);
            // Stars are judged on the precomputed scoreSum, not on the running display total.
            calculateRatingStars (scoreSum);

            // Stars appear one after another with 0.75 second pauses between them. Bronze has an
            // extra pause before it.
            if(highscoreBronzeReached){
                yield return new WaitForSeconds (0.75f);
                this.highscoreBronzeImage.SetActive(true);
                if (this.starSfx != null)
                {
                    SoundManager.Instance.InstantiateAudioSource(this.starSfx, this.starSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
                }
                yield return new WaitForSeconds (0.75f);
            }
            if(highscoreSilverReached){
                this.highscoreSilverImage.SetActive(true);
                if (this.starSfx != null)
                {
                    SoundManager.Instance.InstantiateAudioSource(this.starSfx, this.starSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
                }
                yield return new WaitForSeconds (0.75f);
            }
            if(highscoreGoldReached){
                this.highscoreGoldImage.SetActive(true);
                if (this.starSfx != null)
                {
                    SoundManager.Instance.InstantiateAudioSource(this.starSfx, this.starSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
                }
                yield return new WaitForSeconds (0.75f);
            }

            // Counting is complete, so skip is replaced by continue.
            this.highscoreSkipButton.SetActive(false);
            this.highscoreContinueButton.SetActive(true);

            // highscore post button and variable set    
            if (this.highscorePostButton != null && finalHighscore > 0) {
                this.highscorePostButton.SetActive(true);
            }

            // The record check runs last, so the new-record image appears after the stars.
            checkForNewRecord (finalHighscore);
        }

        /// <summary>
        /// Spawns the counting sound through SoundManager when a prefab is assigned. It is the same
        /// call that countScore makes on each tick.
        /// </summary>
        private void playHighscoreCountingSfx()
        {
            if (highscoreCountingSfx != null)
            {
                SoundManager.Instance.InstantiateAudioSource(
                    this.highscoreCountingSfx,
                    this.highscoreCountingSfx.GetComponent<AudioSource>().clip.length,
                    transform.position,
                    transform.rotation
                );
            }
        }

        /// <summary>
        /// Gives 5 points for each second under LevelManager's minimalSecondsForTimeBonus, and
        /// never less than 0. With a 200 second limit, 2:30 played gives (200 - 150) * 5 = 250,
        /// while 3:30 gives -50, which is clamped to 0.
        /// </summary>
        private int calculateScoreForTime(int minutes, int seconds)
        {
            int scoreSeconds = 0;
            int scorePerSecond = 5;

            int secondsPlayed = (minutes * 60) + seconds;

            scoreSeconds = ((LevelManager.Instance.minimalSecondsForTimeBonus) - secondsPlayed) * scorePerSecond;
            if(scoreSeconds < 0){
                scoreSeconds = 0;
            }

            return scoreSeconds;
        }

        /// <summary>
        /// The three thresholds are checked independently and can only set flags, never clear them.
        /// With thresholds of 300, 500 and 800, a score of 595 sets bronze and silver.
        /// </summary>
        private void calculateRatingStars(int score)
        {
            if (score >= LevelManager.Instance.minimumScoreForBronzeStar) {
                highscoreBronzeReached = true;
            }
            if (score >= LevelManager.Instance.minimumScoreForSilverStar) {
                highscoreSilverReached = true;
            }
            if (score >= LevelManager.Instance.minimumScoreForGoldStar) {
                highscoreGoldReached = true;
            }
        }

        /// <summary>
        /// Keys are built from LevelManager's isLevel plus a suffix. Medals are written as 1 and
        /// never cleared here. The record is replaced only by a strictly higher score, and the
        /// stored default is 0, so a zero or negative score never becomes a record. With 400
        /// stored, 595 is written and the new-record image shown, while 400 changes nothing.
        /// </summary>
        private void checkForNewRecord(int newScore)
        {
            string levelname = LevelManager.Instance.isLevel + "_highscore";

            if(highscoreBronzeReached){
                PlayerPrefs.SetInt(LevelManager.Instance.isLevel + "_Bronze", 1);
            }
            if(highscoreSilverReached){
                PlayerPrefs.SetInt(LevelManager.Instance.isLevel + "_Silver", 1);
            }
            if(highscoreGoldReached){
                PlayerPrefs.SetInt(LevelManager.Instance.isLevel + "_Gold", 1);
            }

            if (newScore > PlayerPrefs.GetInt(levelname, 0)) {
                PlayerPrefs.SetInt(levelname, newScore);
                this.highscoreNewRecordImage.SetActive (true);
            }
        }

        /// <summary>
        /// Valid as soon as countScore has started, even while counting is still running.
        /// </summary>
        public int getFinalHighscore()
        {
            return finalHighscore;
        }

        /// <summary>
        /// On platforms other than Android and iPhone, the dialog opens with both icons left as
        /// they were.
        /// </summary>
        public void showHighscorePostDialog()
        {
            this.highscorePostScoreDialog.SetActive (true);
            if (Application.platform == RuntimePlatform.Android) {
                this.highscorePostScoreDialogPlayGamesIcon.SetActive (true);
                this.highscorePostScoreDialogGameCenterIcon.SetActive (false);
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                this.highscorePostScoreDialogPlayGamesIcon.SetActive (false);
                this.highscorePostScoreDialogGameCenterIcon.SetActive (true);
            }
            
        }

        public void hideHighscorePostDialog()
        {
            this.highscorePostScoreDialog.SetActive (false);
        }

        /// <summary>
        /// The post button object must have a Button component. Making it non-interactable blocks a
        /// second post while leaving the button visible.
        /// </summary>
        public void disableHighscorePostButton()
        {
            this.highscorePostButton.GetComponent<Button> ().interactable = false;
        }

        /// <summary>
        /// Does nothing on platforms other than Android and iPhone.
        /// </summary>
        public void showHighscorePostInformation()
        {
            if (Application.platform == RuntimePlatform.Android) {
                this.highscorePostScorePlayGamesInformation.SetActive (true);
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                this.highscorePostScoreGameCenterInformation.SetActive (true);
            }


        }

        /// <summary>
        /// Hides both information panels whatever the platform, so both fields must be assigned.
        /// </summary>
        public void hideHighscorePostInformation()
        {
            this.highscorePostScorePlayGamesInformation.SetActive (false);
            this.highscorePostScoreGameCenterInformation.SetActive (false);

        }

        /// <summary>
        /// Closes the post dialog before showing the failure message, so the two never overlap.
        /// </summary>
        public void showHighscorePostFailedInformation()
        {
            this.hideHighscorePostDialog ();
            this.highscorePostFailedInformation.SetActive (true);
        }

        public void hideHighscorePostFailedInformation()
        {
            this.highscorePostFailedInformation.SetActive (false);
        }

        /// <summary>
        /// When no outro zone is assigned, the highscore screen also stays visible.
        /// </summary>
        public void setOutroVideoZoneActive()
        {
            if (this.outroVideoZone != null) {
                this.SetHighscorePause (false);
                this.outroVideoZone.SetActive (true);
            }
        }

        /// <summary>
        /// Shows or hides the intro black block, if one is assigned.
        /// </summary>
        public void setStartingBlackBlock(bool value)
        {
            if(StartingBlackBlock != null){
                this.StartingBlackBlock.SetActive(value);
            }
        }

        public void setVideoBlackBlock(bool value)
        {
            this.VideoBlackBlock.SetActive(value);
        }

        /// <summary>
        /// Leaves only the video clip button visible, zeroes horizontal input and blocks auto-pause
        /// while the video plays.
        /// </summary>
        public void setButtonsForVideo()
        {
            
            if (isFourToThree && this.Buttons_4_3 != null) {
                if (this.VideoClipButtonObject_4_3 != null)
                {
                    this.VideoClipButtonObject_4_3.SetActive(true);
                }
                if (this.JumpButtonObject_4_3 != null)
                {
                    this.JumpButtonObject_4_3.SetActive(false);
                }
                if (this.FlaskButtonObject_4_3 != null)
                {
                    this.FlaskButtonObject_4_3.SetActive(false);
                }
                if (this.SuperDrunkButtonObject_4_3 != null)
                {
                    this.SuperDrunkButtonObject_4_3.SetActive(false);
                }
                if (this.ArrowButtonObject_4_3 != null)
                {
                    this.ArrowButtonObject_4_3.SetActive(false);
                }
            }else{
                if (this.VideoClipButtonObject != null)
                {
                    this.VideoClipButtonObject.SetActive(true);
                }
                if (this.JumpButtonObject != null)
                {
                    this.JumpButtonObject.SetActive(false);
                }
                if (this.FlaskButtonObject != null)
                {
                    this.FlaskButtonObject.SetActive(false);
                }
                if (this.SuperDrunkButtonObject != null)
                {
                    this.SuperDrunkButtonObject.SetActive(false);
                }
                if (this.ArrowButtonObject != null)
                {
                    this.ArrowButtonObject.SetActive(false);
                }
            }

            InputManager.Instance.SetHorizontalMovement(0);
            noPauseActivation = true;
        }

        /// <summary>
        /// Shows only the jump and arrow buttons and allows auto-pause again. Unlike the other
        /// button setups, it leaves horizontal input unchanged.
        /// </summary>
        public void setButtonsForArena()
        {

            if (isFourToThree && this.Buttons_4_3 != null) {
                if (this.VideoClipButtonObject_4_3 != null)
                {
                    this.VideoClipButtonObject_4_3.SetActive(false);
                }
                if (this.JumpButtonObject_4_3 != null)
                {
                    this.JumpButtonObject_4_3.SetActive(true);
                }
                if (this.FlaskButtonObject_4_3 != null)
                {
                    this.FlaskButtonObject_4_3.SetActive(false);
                }
                if (this.SuperDrunkButtonObject_4_3 != null)
                {
                    this.SuperDrunkButtonObject_4_3.SetActive(false);
                }
                if (this.ArrowButtonObject_4_3 != null)
                {
                    this.ArrowButtonObject_4_3.SetActive(true);
                }
            }else{
                if (this.VideoClipButtonObject != null)
                {
                    this.VideoClipButtonObject.SetActive(false);
                }
                if (this.JumpButtonObject != null)
                {
                    this.JumpButtonObject.SetActive(true);
                }
                if (this.FlaskButtonObject != null)
                {
                    this.FlaskButtonObject.SetActive(false);
                }
                if (this.SuperDrunkButtonObject != null)
                {
                    this.SuperDrunkButtonObject.SetActive(false);
                }
                if (this.ArrowButtonObject != null)
                {
                    this.ArrowButtonObject.SetActive(true);
                }
            }

            noPauseActivation = false;
        }

        /// <summary>
        /// Shows only the jump button, zeroes horizontal input and blocks auto-pause while the
        /// dialog runs.
        /// </summary>
        public void setButtonsForDialog()
        {
            
            if (isFourToThree && this.Buttons_4_3 != null) {
                if (this.VideoClipButtonObject_4_3 != null)
                {
                    this.VideoClipButtonObject_4_3.SetActive(false);
                }
                if (this.JumpButtonObject_4_3 != null)
                {
                    this.JumpButtonObject_4_3.SetActive(true);
                }
                if (this.FlaskButtonObject_4_3 != null)
                {
                    this.FlaskButtonObject_4_3.SetActive(false);
                }
                if (this.SuperDrunkButtonObject_4_3 != null)
                {
                    this.SuperDrunkButtonObject_4_3.SetActive(false);
                }
                if (this.ArrowButtonObject_4_3 != null)
                {
                    this.ArrowButtonObject_4_3.SetActive(false);
                }
            }else{
                if (this.VideoClipButtonObject != null)
                {
                    this.VideoClipButtonObject.SetActive(false);
                }
                if (this.JumpButtonObject != null)
                {
                    this.JumpButtonObject.SetActive(true);
                }
                if (this.FlaskButtonObject != null)
                {
                    this.FlaskButtonObject.SetActive(false);
                }
                if (this.SuperDrunkButtonObject != null)
                {
                    this.SuperDrunkButtonObject.SetActive(false);
                }
                if (this.ArrowButtonObject != null)
                {
                    this.ArrowButtonObject.SetActive(false);
                }
            }

            InputManager.Instance.SetHorizontalMovement(0);
            noPauseActivation = true;
        }

        /// <summary>
        /// Hides every interaction button, zeroes horizontal input and blocks auto-pause.
        /// </summary>
        public void deactivateInteractionButtons()
        {

            if (isFourToThree && this.Buttons_4_3 != null) {
                if (this.VideoClipButtonObject_4_3 != null)
                {
                    this.VideoClipButtonObject_4_3.SetActive(false);
                }
                if (this.JumpButtonObject_4_3 != null)
                {
                    this.JumpButtonObject_4_3.SetActive(false);
                }
                if (this.FlaskButtonObject_4_3 != null)
                {
                    this.FlaskButtonObject_4_3.SetActive(false);
                }
                if (this.SuperDrunkButtonObject_4_3 != null)
                {
                    this.SuperDrunkButtonObject_4_3.SetActive(false);
                }
                if (this.ArrowButtonObject_4_3 != null)
                {
                    this.ArrowButtonObject_4_3.SetActive(false);
                }
            }else{
                if (this.VideoClipButtonObject != null)
                {
                    this.VideoClipButtonObject.SetActive(false);
                }
                if (this.JumpButtonObject != null)
                {
                    this.JumpButtonObject.SetActive(false);
                }
                if (this.FlaskButtonObject != null)
                {
                    this.FlaskButtonObject.SetActive(false);
                }
                if (this.SuperDrunkButtonObject != null)
                {
                    this.SuperDrunkButtonObject.SetActive(false);
                }
                if (this.ArrowButtonObject != null)
                {
                    this.ArrowButtonObject.SetActive(false);
                }
            }

            InputManager.Instance.SetHorizontalMovement(0);
            noPauseActivation = true;
        }

        /// <summary>
        /// Shows jump, flask and arrow buttons, zeroes horizontal input and allows auto-pause
        /// again. None of the setButtonsFor methods turns the super-drunk button on.
        /// </summary>
        public void setButtonsForIngame()
        {
            
            if (isFourToThree && this.Buttons_4_3 != null) {
                if (this.VideoClipButtonObject_4_3 != null)
                {
                    this.VideoClipButtonObject_4_3.SetActive(false);
                }
                if (this.JumpButtonObject_4_3 != null)
                {
                    this.JumpButtonObject_4_3.SetActive(true);
                }
                if (this.FlaskButtonObject_4_3 != null)
                {
                    this.FlaskButtonObject_4_3.SetActive(true);
                }
                if (this.SuperDrunkButtonObject_4_3 != null)
                {
                    this.SuperDrunkButtonObject_4_3.SetActive(false);
                }
                if (this.ArrowButtonObject_4_3 != null)
                {
                    this.ArrowButtonObject_4_3.SetActive(true);
                }
            }else{
                if (this.VideoClipButtonObject != null)
                {
                    this.VideoClipButtonObject.SetActive(false);
                }
                if (this.JumpButtonObject != null)
                {
                    this.JumpButtonObject.SetActive(true);
                }
                if (this.FlaskButtonObject != null)
                {
                    this.FlaskButtonObject.SetActive(true);
                }
                if (this.SuperDrunkButtonObject != null)
                {
                    this.SuperDrunkButtonObject.SetActive(false);
                }
                if (this.ArrowButtonObject != null)
                {
                    this.ArrowButtonObject.SetActive(true);
                }
            }

            InputManager.Instance.SetHorizontalMovement(0);
            noPauseActivation = false;
        }

		/// <summary>
		/// Sets the jetpack.
		/// </summary>
		/// <param name="state">If set to <c>true</c> state.</param>
		/// <param name="playerID">Player I.</param>
		public virtual void SetJetpackBar(bool state, string playerID)
		{
            // Bars are matched by PlayerID string. Every matching bar is toggled, and null entries
            // are skipped.
            if (JetPackBars == null)
            {
                return;
            }            
			foreach(ProgressBar bar in JetPackBars)
			{
                if (bar != null)
				{
					if (bar.PlayerID==playerID)
					{
						bar.gameObject.SetActive(state);
					}            
				}
			}
		}

        /// <summary>
        /// Sets the time splash.
        /// </summary>
        /// <param name="state">If set to <c>true</c> state.</param>
        public virtual void SetTimeSplash(bool state)
        {
            if (TimeSplash != null)
            {
                TimeSplash.SetActive(state);
            }
        }

		/// <summary>
		/// Updates the points text.
		/// </summary>
		public virtual void RefreshPoints()
		{
			if (PointsText != null)
			{
				// "x 000" puts the literal "x " before a number padded to at least three digits: 7
				// shows "x 007" and 1234 shows "x 1234".
				PointsText.text = GameManager.Instance.Points.ToString("x 000");
			}						
		}

        /// <summary>
        /// Uses the same "x 000" format as the points text.
        /// </summary>
        public virtual void RefreshFlasks(int flasks)
        {
            if (FlasksText != null)
            {
                FlasksText.text = flasks.ToString("x 000");
            }
        }

        /// <summary>
        /// The time is stored only when TimerText is assigned, and that stored time is what the
        /// score evaluation later counts.
        /// </summary>
        public virtual void RefreshTimer(int minutes, int seconds)
        {
            if (TimerText != null)
            {
                string timeString = string.Format ("{0:00}:{1:00}", minutes, seconds);

                this.lastDisplayedMinutes = minutes;
                this.lastDisplayedSeconds = seconds;

                TimerText.text = timeString;
            }
        }

		/// <summary>
		/// Updates the health bar.
		/// </summary>
		/// <param name="currentHealth">Current health.</param>
		/// <param name="minHealth">Minimum health.</param>
		/// <param name="maxHealth">Max health.</param>
		/// <param name="playerID">Player I.</param>
		public virtual void UpdateHealthBar(float currentHealth,float minHealth,float maxHealth,string playerID)
		{
			// A missing or empty array ends the call early. Every bar whose PlayerID matches is
			// updated with the given range.
			if (HealthBars==null)
			{
				return;
			}
			if (HealthBars.Length<=0)
			{
				return;
			}            
            
			foreach(ProgressBar bar in HealthBars)
			{								
				if (bar==null)
				{
					continue;
				}
				if (bar.PlayerID==playerID)
				{
					bar.UpdateBar(currentHealth, minHealth, maxHealth);
				}
			}
		}

        /// <summary>
        /// There is no check on the array itself, so DrunkenessBars must be assigned; null entries
        /// inside it are skipped.
        /// </summary>
        public virtual void UpdateDrunkenessBar(float currentDrunkeness, float minDrunkeness, float maxDrunkeness, string playerID)
        {
            foreach (ProgressBar bar in DrunkenessBars)
            {
                if (bar == null)
                {
                    continue;
                }
                if (bar.PlayerID == playerID)
                {
                    bar.UpdateBar(currentDrunkeness, minDrunkeness, maxDrunkeness);
                }
            }
        }

        /// <summary>
        /// Updates the jetpack bar.
        /// </summary>
        /// <param name="currentFuel">Current fuel.</param>
        /// <param name="minFuel">Minimum fuel.</param>
        /// <param name="maxFuel">Max fuel.</param>
        /// <param name="playerID">Player I.</param>
        public virtual void UpdateJetpackBar(float currentFuel,float minFuel,float maxFuel,string playerID)
		{            
			// Same matching rule as the health bars: every bar whose PlayerID matches is updated.
			if (JetPackBars==null)
			{
				return;
			}
			foreach(ProgressBar bar in JetPackBars)
			{
				if (bar==null)
				{
					continue;
				}
				if (bar.PlayerID==playerID)
				{
					bar.UpdateBar(currentFuel, minFuel, maxFuel );
				}
			}
		}

        /// <summary>
        /// The update is skipped only when both objects are assigned and BossHealth is inactive. If
        /// BossHealth is not assigned, the bar is always updated.
        /// </summary>
        public virtual void UpdateBossHealth(float currentHealth, float minHealth, float maxHealth)
        {
            if (BossHealth != null)
            {
                if (BossHealthBar != null)
                {
                    if (!BossHealth.activeSelf)
                    {
                        return;
                    }
                }
            }

            if (BossHealthBar != null)
            {
                BossHealthBar.UpdateBar(currentHealth, minHealth, maxHealth);
            }
        }

        public virtual void SetLevelName(string name)
        {
            if (LevelText != null)
            {
                LevelText.text = name;
            }
        }

        /// <summary>
        /// Returns the narrow or wide drunk button, which may be null if that variant is not
        /// assigned.
        /// </summary>
        public virtual GameObject getDrunkButton()
        {
            if (isFourToThree)
            {
                return this.DrunkButton_4_3;
            }
            else {
                return this.DrunkButton;
            }
        }

        /// <summary>
        /// Toggles only the variant that matches the layout, and ignores a missing one.
        /// </summary>
        public virtual void SetDrunkButton(bool set)
        {
            if (isFourToThree)
            {
                if (DrunkButton_4_3 != null)
                {
                    this.DrunkButton_4_3.SetActive(set);
                }
            }
            else {
                if (DrunkButton != null)
                {
                    this.DrunkButton.SetActive(set);
                }
            }
        }

        /// <summary>
        /// BossHealth is used without a null check, so it must be assigned before this is called.
        /// </summary>
        public virtual void SetBossHealthActive(bool state)
        {
            this.BossHealth.SetActive(state);
        }

        /// <summary>
        /// Activates the boss ending dialog object, if one is assigned.
        /// </summary>
        public void StartBossDeathDialog()
        {
            if (bossEndingDialogObject != null) {
                bossEndingDialogObject.SetActive(true);
            }
        }
    }
}
