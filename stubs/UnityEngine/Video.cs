// Stand-in for the Unity engine: video playback (UnityEngine.Video). No picture is decoded: a prepared
// clip plays for its length.
namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
		public double length { get; set; }
	}

	public enum VideoSource
	{
		VideoClip,
		Url
	}

	public enum VideoAudioOutputMode
	{
		None,
		AudioSource,
		Direct
	}

	public enum VideoAspectRatio
	{
		NoScaling,
		FitVertically,
		FitHorizontally,
		FitInside,
		FitOutside,
		Stretch
	}

	public class VideoPlayer : Behaviour
	{
		double startTime;
		bool playing;

		public bool playOnAwake { get; set; } = true;
		public VideoSource source { get; set; }
		public VideoAudioOutputMode audioOutputMode { get; set; }
		public VideoAspectRatio aspectRatio { get; set; }
		public VideoClip clip { get; set; }
		public bool isPrepared => texture != null;
		public Texture texture { get; private set; }
		public AudioSource targetAudioSource { get; private set; }
		public bool audioTrackEnabled { get; private set; }

		/// <summary>Playing until the clip's length has passed or Stop.</summary>
		public bool isPlaying => playing && Time.timeAsDouble - startTime < clip.length;

		public void EnableAudioTrack(ushort trackIndex, bool enabled) => audioTrackEnabled = enabled;

		public void SetTargetAudioSource(ushort trackIndex, AudioSource source) => targetAudioSource = source;

		/// <summary>
		/// Prepares at once, unlike Unity, where preparation finishes later and isPrepared turns
		/// true only then.
		/// </summary>
		public void Prepare() => texture = clip != null ? new Texture { name = clip.name } : null;

		public void Play()
		{
			playing = true;
			startTime = Time.timeAsDouble;
		}

		public void Stop() => playing = false;
	}
}
