/*
 * Mute toggles for sound effects and music. Each switch method flips the matching flag on the
 * shared SoundManager instance and then redraws both button images. Start runs the same redraw, so
 * the sprites match the manager's state when the scene opens.
 */
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;

public class AudioButton : MonoBehaviour {
	public GameObject soundButton;
	public GameObject musicButton;

	public Sprite soundMutedSprite;
	public Sprite soundUnmutedSprite;
	public Sprite musicMutedSprite;
	public Sprite musicUnmutedSprite;
	
	public void Start() {
		updateGUI();
		}

	public void SwitchSound() {
		if (SoundManager.Instance.SfxOn) {
			SoundManager.Instance.switchSound(false);
			} else {
			SoundManager.Instance.switchSound(true);
		}
		updateGUI();
	}

	public void SwitchMusic() {
		if (SoundManager.Instance.MusicOn) {
			SoundManager.Instance.switchMusic(false);
			} else {
			SoundManager.Instance.switchMusic(true);
		}
		updateGUI();
	}

	/// <summary>
	/// Both flags are read back from SoundManager instead of being cached here, so each sprite
	/// shows the state the manager actually holds after a toggle.
	/// </summary>
	private void updateGUI() {
		if (SoundManager.Instance.MusicOn) {
			musicButton.GetComponent<Image>().sprite = musicUnmutedSprite;
			} else if (!SoundManager.Instance.MusicOn) {
			musicButton.GetComponent<Image>().sprite = musicMutedSprite;
	 	}
		if (SoundManager.Instance.SfxOn) {
			soundButton.GetComponent<Image>().sprite = soundUnmutedSprite;
			} else if (!SoundManager.Instance.SfxOn) {
			soundButton.GetComponent<Image>().sprite = soundMutedSprite;
	 	}
	}
	
}
