/*
 * Plays a language-specific video clip onto a menu RawImage. startVideoPlaying shows the skip
 * button, image and black backdrop, chooses the German or English clip from the CurrentLanguage
 * setting, and starts a coroutine. The coroutine adds a VideoPlayer and AudioSource on first use,
 * prepares and plays the clip, and waits until it ends or InterruptVideo sets the interrupt flag.
 * It then stops playback and hides the UI again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class MenuVideoClipPlayer : MonoBehaviour
{
    public RawImage image;
    public GameObject blackScreen;
    public VideoClip germanVideo;
    public VideoClip englishVideo;
    public GameObject skipButton;

    private VideoPlayer videoPlayer;
    private VideoSource videoSource;

    Coroutine currentPlayingRoutine;
    /// <summary>
    /// The playback loop reads this every frame, and startVideoPlaying resets it before each run.
    /// </summary>
    bool isInterrupted;

    AudioSource audioSource;

    /// <summary>
    /// A missing or unknown language falls back to the German clip, matching the default used for
    /// the language setting.
    /// </summary>
    private VideoClip getVideoclip()
    {
        if (PlayerPrefs.GetString("CurrentLanguage") == "DE")
        {
            return this.germanVideo;
        } else if (PlayerPrefs.GetString("CurrentLanguage") == "EN")
        {
            return this.englishVideo;
        } else
        {
            return this.germanVideo;
        }
    }

    public void startVideoPlaying()
    {
        this.skipButton.SetActive(true);
        image.gameObject.SetActive(true);
        blackScreen.SetActive(true);
        // Keeps the player updating while the application does not have focus.
        Application.runInBackground = true;
        this.isInterrupted = false;
        VideoClip clip = this.getVideoclip();
        // If the chosen clip is unassigned, no coroutine starts, and the skip button, image and
        // black screen stay visible.
        if (clip != null)
        {
            currentPlayingRoutine = StartCoroutine(playVideo(clip));
        }
    }

    public void InterruptVideo()
    {
        // Has no effect until a playback run has started. The routine reference is never cleared
        // afterwards, so later calls still set the flag.
        if(currentPlayingRoutine != null)
        {
            this.skipButton.SetActive(false);
            isInterrupted = true;
        }
    }

    IEnumerator playVideo(VideoClip clip)
    {
        // Add VideoPlayer to the GameObject
        if (videoPlayer == null)
        {
            // The player and audio source are created once and reused on later runs.
            videoPlayer = gameObject.AddComponent<VideoPlayer>();
        }
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        // Disable Play on Awake for both Video
        videoPlayer.playOnAwake = false;
        audioSource.playOnAwake = false;

        // We want to play from a video clip
        videoPlayer.source = VideoSource.VideoClip;

        // Set Audio Output to AudioSource
        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;

        videoPlayer.aspectRatio = VideoAspectRatio.NoScaling;

        // Audio
        videoPlayer.EnableAudioTrack(0, true);
        videoPlayer.SetTargetAudioSource(0, audioSource);

        // Assign the Video clip
        videoPlayer.clip = clip;

        // Prepare video to prevent Buffering
        videoPlayer.Prepare();

        // Wait until video is prepared
        while (!videoPlayer.isPrepared)
        {
            yield return null;
        }
        // The texture is assigned only after preparation has finished.
        image.texture = videoPlayer.texture;

        videoPlayer.Play();
        audioSource.Play();

        // isPlaying becomes false when the clip ends, which exits the loop the same way a skip
        // does.
        while (videoPlayer.isPlaying && (!isInterrupted))
        {
            yield return null;
        }

        videoPlayer.Stop();
        audioSource.Stop();

        this.skipButton.SetActive(false);

        image.gameObject.SetActive(false);
        blackScreen.SetActive(false);
    }
}
