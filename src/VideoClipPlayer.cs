/*
 * Plays an intro clip chosen by character and language, shows it on a RawImage, and lets a button
 * press cut it short. startVideoPlaying picks the clip through getVideoclip and starts playVideo.
 * playVideo adds a VideoPlayer and an AudioSource to this object and waits until the clip ends or
 * TriggerButtonAction flags an interruption. It then either loads the level selection or fades
 * back into gameplay, restores the in-game buttons and music, and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.MMInterface;

public class VideoClipPlayer : ButtonActivated
{
	public RawImage image;
    public VideoClip hotzeVideoGerman;
    public VideoClip fipsVideoGerman;

    public VideoClip hotzeVideoEnglish;
    public VideoClip fipsVideoEnglish;

    public bool useBothVideo;

    public VideoClip bothVideoGerman;
    public VideoClip bothVideoEnglish;

    [Range(0f, 1f)] public float videoVolume = 1f;

    public bool backToLevelSceneAfterwards;

    private VideoPlayer videoPlayer;
    private VideoSource videoSource;
    private Coroutine currentPlayingRoutine;

    private bool notStoppableAnymore;
    private bool isInterrupted;

    private bool alreadyPlayed;

    private AudioSource audioSource;

    /// <summary>
    /// The shared clip counts only when useBothVideo is on and both of its language versions are
    /// set. Otherwise only Hotze or Fips qualify, and only if both their German and English clips
    /// are set. Any other ID gives false.
    /// </summary>
    public bool hasVideoForCharacter(string characterID)
    {
        if(useBothVideo && bothVideoGerman != null && bothVideoEnglish != null)
        {
            return true;
        }

        if(characterID == "Hotze")
        {
            return hotzeVideoGerman != null && hotzeVideoEnglish != null;
        }
        else if(characterID == "Fips")
        {
            return fipsVideoGerman != null && fipsVideoEnglish != null;
        }

        return false;
    }

    private VideoClip getVideoclip(string characterID)
    {
        // "DE" and any other or unset language value pick German clips, and "EN" picks English.
        // useBothVideo overrides the character even when the shared clip is null. Unknown IDs
        // return null.
        if (PlayerPrefs.GetString("CurrentLanguage") == "DE")
        {
            if(useBothVideo)
            {
                return bothVideoGerman;
            }

            if (characterID == "Hotze")
            {
                return hotzeVideoGerman;
            }
            else if (characterID == "Fips")
            {
                return fipsVideoGerman;
            }
        }
        else if (PlayerPrefs.GetString("CurrentLanguage") == "EN")
        {
            if (useBothVideo)
            {
                return bothVideoEnglish;
            }

            if (characterID == "Hotze")
            {
                return hotzeVideoEnglish;
            }
            else if (characterID == "Fips")
            {
                return fipsVideoEnglish;
            }
        }
        else
        {
            if (useBothVideo)
            {
                return bothVideoGerman;
            }

            if (characterID == "Hotze")
            {
                return hotzeVideoGerman;
            }
            else if (characterID == "Fips")
            {
                return fipsVideoGerman;
            }
        }

        return null;
    }

    public void startVideoPlaying(string characterID)
    {
        if(!alreadyPlayed)
        {
            image.gameObject.SetActive(true);
            Application.runInBackground = true;
            VideoClip clip = getVideoclip(characterID);

            // With no clip no coroutine starts, yet the black block and video buttons below are
            // still switched on and alreadyPlayed stays false.
            if (clip != null)
            {
                currentPlayingRoutine = StartCoroutine(playVideo(clip));
            }

            GUIManager.Instance.setVideoBlackBlock(true);
            GUIManager.Instance.setButtonsForVideo();
        }      
    }

    public override void TriggerButtonAction()
    {
        // A press only sets a flag, which playVideo reads on its next frame. The press is ignored
        // when no routine was started and after playback has ended.
        if(currentPlayingRoutine != null && !notStoppableAnymore)
        {
            isInterrupted = true;
        }
    }

    IEnumerator playVideo(VideoClip clip)
    {
        // A new player and audio source are created for each playback. The clip's first audio
        // track is routed through the source so videoVolume applies.
        videoPlayer = gameObject.AddComponent<VideoPlayer>();
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.volume = videoVolume;

        videoPlayer.playOnAwake = false;
        audioSource.playOnAwake = false;

        videoPlayer.source = VideoSource.VideoClip;
        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
        videoPlayer.aspectRatio = VideoAspectRatio.NoScaling;
        videoPlayer.EnableAudioTrack(0, true);
        videoPlayer.SetTargetAudioSource(0, audioSource);

        videoPlayer.clip = clip;

        videoPlayer.Prepare();

        // Polls each frame until Prepare completes, because the texture is only assigned once the
        // clip is prepared.
        while (!videoPlayer.isPrepared)
        {          
            yield return null;
        }

        image.texture = videoPlayer.texture;

        videoPlayer.Play();
        audioSource.Play();

        while (videoPlayer.isPlaying && !isInterrupted)
        {
            yield return null;
        }

        // From here on, button presses are ignored and startVideoPlaying will not replay.
        alreadyPlayed = true;
        notStoppableAnymore = true;

        if(backToLevelSceneAfterwards)
        {
            LevelManager.Instance.GotoLevel("LevelSelection");
        }
        else
        {
            // Fade in, hide the video behind the fade, then fade out to gameplay. The one-second
            // waits pace each step.
            MMEventManager.TriggerEvent(new MMFadeInEvent(1));

            yield return new WaitForSeconds(1f);

            GUIManager.Instance.deactivateInteractionButtons();

            videoPlayer.Stop();
            videoPlayer.enabled = false;            
            image.enabled = false;

            yield return new WaitForSeconds(1f);

            GUIManager.Instance.setVideoBlackBlock(false);

            MMEventManager.TriggerEvent(new MMFadeOutEvent(1));

            yield return new WaitForSeconds(0.5f);

            GUIManager.Instance.setButtonsForIngame();

            BackgroundMusic.Instance.Restart();

            GameManager.Instance.StartTimerForDialog();

            // Destroying the object also removes the VideoPlayer and AudioSource added at
            // playback.
            Destroy(gameObject);
        }
    }
}
