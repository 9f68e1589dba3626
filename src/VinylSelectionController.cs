/*
 * Drives a music-selection panel of ten vinyl buttons, each backed by a VinylData component whose
 * PlayerPrefs key marks it unlocked when the stored value is 1. Awake caches each vinyl's Button,
 * Image and VinylData. initializeVinylPanel stops background music, refreshes every vinyl and
 * selects vinyl 1 if it is unlocked. switchVinyl builds a looping AudioSource on this GameObject
 * with the chosen clip, and playButtonAction hands that source to SoundManager to start, pause or
 * unpause it, tracked by isPlaying and isPaused. StopButtonAction and onVinylPanelClose stop
 * playback, and the close handler also destroys the AudioSource.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;

public class VinylSelectionController : MonoBehaviour
{
	/// <summary>
	/// Each of these objects needs Button, Image and VinylData components, since Awake fetches all
	/// three from it.
	/// </summary>
	[Header("Vinyl Buttons")]
	public GameObject level1;
	public GameObject level2;
	public GameObject level3;
	public GameObject level4;
	public GameObject level5;
	public GameObject level6;
	public GameObject level7;
	public GameObject level8;
	public GameObject level9;
	public GameObject level10;

	/// <summary>
	/// Locked vinyls show the unavailable sprite, unlocked ones show the inactive sprite, and the
	/// selected one shows the active sprite.
	/// </summary>
	[Header("Vinyl Sprites")]
	public Sprite unavailableVinyl_Sprite;
	public Sprite inactiveVinyl_Sprite;
	public Sprite activeVinyl_Sprite;

	/// <summary>
	/// The play sprite shows while stopped or paused and the pause sprite while playing. The active
	/// stop sprite shows whenever a vinyl is selected or playing, and the inactive one after
	/// stopping or on init.
	/// </summary>
	[Header("Audio Button Sprites")]
	public Sprite playButton_Sprite;
	public Sprite pauseButton_Sprite;
	public Sprite stopButtonInactive_Sprite;
	public Sprite stopButtonActive_Sprite;

	[Header("Current Song Text")]
	public Text currentSongText;

	[Header("Audio Buttons")]
	public GameObject playButton;
	public GameObject stopButton;

	private Button level1_Button;
	private Button level2_Button;
	private Button level3_Button;
	private Button level4_Button;
	private Button level5_Button;
	private Button level6_Button;
	private Button level7_Button;
	private Button level8_Button;
	private Button level9_Button;
	private Button level10_Button;

	private Image level1_Image;
	private Image level2_Image;
	private Image level3_Image;
	private Image level4_Image;
	private Image level5_Image;
	private Image level6_Image;
	private Image level7_Image;
	private Image level8_Image;
	private Image level9_Image;
	private Image level10_Image;

	private VinylData level1_VinylData;
	private VinylData level2_VinylData;
	private VinylData level3_VinylData;
	private VinylData level4_VinylData;
	private VinylData level5_VinylData;
	private VinylData level6_VinylData;
	private VinylData level7_VinylData;
	private VinylData level8_VinylData;
	private VinylData level9_VinylData;
	private VinylData level10_VinylData;

	private Button playButton_Button;
	private Button stopButton_Button;

	private Image playButton_Image;
	private Image stopButton_Image;

	/// <summary>
	/// LEVEL.NONE means no vinyl is selected; switchVinyl fills this from the chosen VinylData.
	/// </summary>
	private LEVEL currentVinyl;
	/// <summary>
	/// playButtonAction can start a song only when both currentButton and currentVinylData are
	/// non-null.
	/// </summary>
	private Button currentButton;
	/// <summary>
	/// This controller owns the source: switchVinyl creates it, and it is destroyed on the next
	/// switch or on panel close.
	/// </summary>
	private AudioSource currentAudioSource;
	private VinylData currentVinylData;

	/// <summary>
	/// isPlaying stays true while paused and isPaused tells the two states apart, so a press while
	/// paused unpauses instead of restarting.
	/// </summary>
	private bool isPlaying;
	private bool isPaused;

	/// <summary>
	/// Components are fetched once here and every other method uses these cached references, so all
	/// ten vinyl objects and both audio buttons must be assigned before Awake runs.
	/// </summary>
	private void Awake()
	{
		level1_Button = level1.GetComponent<Button> ();
		level1_Image = level1.GetComponent<Image> ();
		level1_VinylData = level1.GetComponent<VinylData> ();

		level2_Button = level2.GetComponent<Button> ();
		level2_Image = level2.GetComponent<Image> ();
		level2_VinylData = level2.GetComponent<VinylData> ();

		level3_Button = level3.GetComponent<Button> ();
		level3_Image = level3.GetComponent<Image> ();
		level3_VinylData = level3.GetComponent<VinylData> ();

		level4_Button = level4.GetComponent<Button> ();
		level4_Image = level4.GetComponent<Image> ();
		level4_VinylData = level4.GetComponent<VinylData> ();

		level5_Button = level5.GetComponent<Button> ();
		level5_Image = level5.GetComponent<Image> ();
		level5_VinylData = level5.GetComponent<VinylData> ();

		level6_Button = level6.GetComponent<Button> ();
		level6_Image = level6.GetComponent<Image> ();
		level6_VinylData = level6.GetComponent<VinylData> ();

		level7_Button = level7.GetComponent<Button> ();
		level7_Image = level7.GetComponent<Image> ();
		level7_VinylData = level7.GetComponent<VinylData> ();

		level8_Button = level8.GetComponent<Button> ();
		level8_Image = level8.GetComponent<Image> ();
		level8_VinylData = level8.GetComponent<VinylData> ();

		level9_Button = level9.GetComponent<Button> ();
		level9_Image = level9.GetComponent<Image> ();
		level9_VinylData = level9.GetComponent<VinylData> ();

		level10_Button = level10.GetComponent<Button> ();
		level10_Image = level10.GetComponent<Image> ();
		level10_VinylData = level10.GetComponent<VinylData> ();

		playButton_Button = playButton.GetComponent<Button> ();
		stopButton_Button = stopButton.GetComponent<Button> ();

		playButton_Image = playButton.GetComponent<Image> ();
		stopButton_Image = stopButton.GetComponent<Image>();
	}

	public void initializeVinylPanel () {
		// Initial Stop Music
		SoundManager.Instance.stopBackgroundMusic();

		// Update Vinyls
		refreshVinyls();

		// Disable Play and Stop buttons and set isPlaying to false
		isPlaying = false;
		// Both buttons stay disabled until a vinyl is selected; switchVinyl(1) below enables them
		// again when vinyl 1 is unlocked.
		playButton_Button.enabled = false;
		playButton_Image.sprite = playButton_Sprite;
		stopButton_Button.enabled = false;
		stopButton_Image.sprite = stopButtonInactive_Sprite;

		// Check if Vinyl Level 1 is unlocked or not
		if (PlayerPrefs.GetInt (level1_VinylData.playerPrefsID) == 1) {
			// If vinyl 1 is locked, nothing is selected and the play and stop buttons stay
			// disabled.
			switchVinyl (1);
		}
	}

	/// <summary>
	/// Resets every vinyl to inactive when its PlayerPrefs value is 1, or to unavailable for any
	/// other value. A missing key reads as 0, because GetInt defaults to 0. This also clears any
	/// active sprite, which is why switchVinyl calls it before marking a new selection.
	/// </summary>
	public void refreshVinyls () {
		// Check if Vinyl Level 1 is unlocked or not
		if (PlayerPrefs.GetInt (level1_VinylData.playerPrefsID) == 1) {
			level1_Button.enabled = true;
			level1_Image.sprite = inactiveVinyl_Sprite;
		} else {
			level1_Button.enabled = false;
			level1_Image.sprite = unavailableVinyl_Sprite;
		}

		// Check if Vinyl Level 2 is unlocked or not
		if (PlayerPrefs.GetInt (level2_VinylData.playerPrefsID) == 1) {
			level2_Button.enabled = true;
			level2_Image.sprite = inactiveVinyl_Sprite;
		} else {
			level2_Button.enabled = false;
			level2_Image.sprite = unavailableVinyl_Sprite;
		}

		// Check if Vinyl Level 3 is unlocked or not
		if (PlayerPrefs.GetInt (level3_VinylData.playerPrefsID) == 1) {
			level3_Button.enabled = true;
			level3_Image.sprite = inactiveVinyl_Sprite;
		} else {
			level3_Button.enabled = false;
			level3_Image.sprite = unavailableVinyl_Sprite;
		}

		// Check if Vinyl Level 4 is unlocked or not
		if (PlayerPrefs.GetInt (level4_VinylData.playerPrefsID) == 1) {
			level4_Button.enabled = true;
			level4_Image.sprite = inactiveVinyl_Sprite;
		} else {
			level4_Button.enabled = false;
			level4_Image.sprite = unavailableVinyl_Sprite;
		}

		// Check if Vinyl Level 5 is unlocked or not
		if (PlayerPrefs.GetInt (level5_VinylData.playerPrefsID) == 1) {
			level5_Button.enabled = true;
			level5_Image.sprite = inactiveVinyl_Sprite;
		} else {
			level5_Button.enabled = false;
			level5_Image.sprite = unavailableVinyl_Sprite;
		}

		// Check if Vinyl Level 6 is unlocked or not
		if (PlayerPrefs.GetInt (level6_VinylData.playerPrefsID) == 1) {
			level6_Button.enabled = true;
			level6_Image.sprite = inactiveVinyl_Sprite;
		} else {
			level6_Button.enabled = false;
			level6_Image.sprite = unavailableVinyl_Sprite;
		}

		// Check if Vinyl Level 7 is unlocked or not
		if (PlayerPrefs.GetInt (level7_VinylData.playerPrefsID) == 1) {
			level7_Button.enabled = true;
			level7_Image.sprite = inactiveVinyl_Sprite;
		} else {
			level7_Button.enabled = false;
			level7_Image.sprite = unavailableVinyl_Sprite;
		}

		// Check if Vinyl Level 8 is unlocked or not
		if (PlayerPrefs.GetInt (level8_VinylData.playerPrefsID) == 1) {
			level8_Button.enabled = true;
			level8_Image.sprite = inactiveVinyl_Sprite;
		} else {
			level8_Button.enabled = false;
			level8_Image.sprite = unavailableVinyl_Sprite;
		}

		// Check if Vinyl Level 9 is unlocked or not
		if (PlayerPrefs.GetInt (level9_VinylData.playerPrefsID) == 1) {
			level9_Button.enabled = true;
			level9_Image.sprite = inactiveVinyl_Sprite;
		} else {
			level9_Button.enabled = false;
			level9_Image.sprite = unavailableVinyl_Sprite;
		}

		// Check if Vinyl Level 10 is unlocked or not
		if (PlayerPrefs.GetInt (level10_VinylData.playerPrefsID) == 1) {
			level10_Button.enabled = true;
			level10_Image.sprite = inactiveVinyl_Sprite;
		} else {
			level10_Button.enabled = false;
			level10_Image.sprite = unavailableVinyl_Sprite;
		}
	}

	/// <summary>
	/// The refresh clears the previous active sprite. Resetting currentVinyl to NONE means a level
	/// outside 1 to 10 leaves nothing selected. StopButtonAction stops the music only if it was
	/// playing.
	/// </summary>
	public void switchVinyl (int level) {
		// Stop the music
		refreshVinyls();
		currentVinyl = LEVEL.NONE;
		currentButton = null;
		StopButtonAction();

		// Create new audiosource for SoundManager, in place of the previous one
		if (currentAudioSource != null) {
			// Destroy removes the old component at the end of the frame, while the field is
			// pointed at the new source right away.
			Destroy(currentAudioSource);
		}
		// The fresh source is fully 2D (spatialBlend 0), loops, and does not play on awake. Sound
		// starts only when playButtonAction passes it to SoundManager.
		currentAudioSource = gameObject.AddComponent<AudioSource>();
		currentAudioSource.playOnAwake = false;
		currentAudioSource.spatialBlend = 0;
		currentAudioSource.rolloffMode = AudioRolloffMode.Logarithmic;
		currentAudioSource.loop = true;

		// For example, switchVinyl(3) copies vinyl 3's level, title, clip, button and data into
		// the current fields and shows its active sprite. A value outside 1 to 10 matches no case,
		// so currentVinyl stays NONE.
		switch (level) {
			case 1:
				// Update the variables
				currentVinyl = level1_VinylData.level;
				currentSongText.text = level1_VinylData.songTitle;
				level1_Image.sprite = activeVinyl_Sprite;
				currentAudioSource.clip = level1_VinylData.songAudioClip;
				currentButton = level1_Button;
				currentVinylData = level1_VinylData;
				break;
			case 2:
				// Update the variables
				currentVinyl = level2_VinylData.level;
				currentSongText.text = level2_VinylData.songTitle;
				level2_Image.sprite = activeVinyl_Sprite;
				currentAudioSource.clip = level2_VinylData.songAudioClip;
				currentButton = level2_Button;
				currentVinylData = level2_VinylData;
				break;
			case 3:
				// Update the variables
				currentVinyl = level3_VinylData.level;
				currentSongText.text = level3_VinylData.songTitle;
				level3_Image.sprite = activeVinyl_Sprite;
				currentAudioSource.clip = level3_VinylData.songAudioClip;
				currentButton = level3_Button;
				currentVinylData = level3_VinylData;
				break;
			case 4:
				// Update the variables
				currentVinyl = level4_VinylData.level;
				currentSongText.text = level4_VinylData.songTitle;
				level4_Image.sprite = activeVinyl_Sprite;
				currentAudioSource.clip = level4_VinylData.songAudioClip;
				currentButton = level4_Button;
				currentVinylData = level4_VinylData;
				break;
			case 5:
				// Update the variables
				currentVinyl = level5_VinylData.level;
				currentSongText.text = level5_VinylData.songTitle;
				level5_Image.sprite = activeVinyl_Sprite;
				currentAudioSource.clip = level5_VinylData.songAudioClip;
				currentButton = level5_Button;
				currentVinylData = level5_VinylData;
				break;
			case 6:
				// Update the variables
				currentVinyl = level6_VinylData.level;
				currentSongText.text = level6_VinylData.songTitle;
				level6_Image.sprite = activeVinyl_Sprite;
				currentAudioSource.clip = level6_VinylData.songAudioClip;
				currentButton = level6_Button;
				currentVinylData = level6_VinylData;
				break;
			case 7:
				// Update the variables
				currentVinyl = level7_VinylData.level;
				currentSongText.text = level7_VinylData.songTitle;
				level7_Image.sprite = activeVinyl_Sprite;
				currentAudioSource.clip = level7_VinylData.songAudioClip;
				currentButton = level7_Button;
				currentVinylData = level7_VinylData;
				break;
			case 8:
				// Update the variables
				currentVinyl = level8_VinylData.level;
				currentSongText.text = level8_VinylData.songTitle;
				level8_Image.sprite = activeVinyl_Sprite;
				currentAudioSource.clip = level8_VinylData.songAudioClip;
				currentButton = level8_Button;
				currentVinylData = level8_VinylData;
				break;
			case 9:
				// Update the variables
				currentVinyl = level9_VinylData.level;
				currentSongText.text = level9_VinylData.songTitle;
				level9_Image.sprite = activeVinyl_Sprite;
				currentAudioSource.clip = level9_VinylData.songAudioClip;
				currentButton = level9_Button;
				currentVinylData = level9_VinylData;
				break;
			case 10:
				// Update the variables
				currentVinyl = level10_VinylData.level;
				currentSongText.text = level10_VinylData.songTitle;
				level10_Image.sprite = activeVinyl_Sprite;
				currentAudioSource.clip = level10_VinylData.songAudioClip;
				currentButton = level10_Button;
				currentVinylData = level10_VinylData;
				break;
		}

		// Enable the play and stop buttons and set isPlaying to false
		if (currentVinyl != LEVEL.NONE) {
			playButton_Button.enabled = true;
			playButton_Image.sprite = playButton_Sprite;
			stopButton_Button.enabled = true;
			stopButton_Image.sprite = stopButtonActive_Sprite;

			isPlaying = false;
			isPaused = false;
		}
	}

	/// <summary>
	/// Works as a three-state toggle. For example, with vinyl 2 selected, the first press starts
	/// its clip and shows the pause sprite, the second press pauses and shows the play sprite, and
	/// the third unpauses.
	/// </summary>
	public void playButtonAction() {
		// If the song is already playing, pause it
		if (isPlaying) {
			// If the song is not paused, pause it
			if (!isPaused) {
				SoundManager.Instance.pauseBackgroundMusic();
				isPlaying = true;
				isPaused = true;
				playButton_Button.enabled = true;
				playButton_Image.sprite = playButton_Sprite;
			// Else unpause it
			} else {
				SoundManager.Instance.unpauseBackgroundMusic();
				playButton_Button.enabled = true;
				playButton_Image.sprite = pauseButton_Sprite;
				isPlaying = true;
				isPaused = false;
			}
			stopButton_Button.enabled = true;
			stopButton_Image.sprite = stopButtonActive_Sprite;

		// Else if nor playing and there is a vinyl selected, play the song from the beginning
		} else if (currentButton != null && currentVinylData != null) {
			// Starting needs a selected vinyl; with none, the press does nothing.
			isPlaying = true;
			isPaused = false;

			// Play Background Music through SoundManager
			SoundManager.Instance.PlayBackgroundMusic(currentAudioSource);

			playButton_Button.enabled = true;
			playButton_Image.sprite = pauseButton_Sprite;

			stopButton_Button.enabled = true;
			stopButton_Image.sprite = stopButtonActive_Sprite;
		}
	}

	/// <summary>
	/// Does nothing when not playing. It also stops from the paused state, since isPlaying stays
	/// true while paused. isPaused is left as is, but the next play press takes the start branch,
	/// which clears it.
	/// </summary>
	public void StopButtonAction() {
		// Just Stop the song if it is playing
		if (isPlaying) {
			SoundManager.Instance.stopBackgroundMusic();
			stopButton_Image.sprite = stopButtonInactive_Sprite;
			playButton_Image.sprite = playButton_Sprite;
			isPlaying = false;
		}
	}

	/// <summary>
	/// Stops playback and releases the AudioSource. Vinyl sprites and button states are left as
	/// they are, and initializeVinylPanel refreshes them.
	/// </summary>
	public void onVinylPanelClose () {
		if (isPlaying) {
			StopButtonAction();
		}
		currentVinyl = LEVEL.NONE;
		currentButton = null;
		if (currentAudioSource != null) {
			Destroy(currentAudioSource);
		}
		// Nulling the field lets a later switchVinyl skip the destroy step and just create a fresh
		// source.
		currentAudioSource = null;
	}
}
