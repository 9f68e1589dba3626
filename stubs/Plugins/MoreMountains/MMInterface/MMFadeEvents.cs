// Stand-in for the MoreMountains MMInterface: the fade events a fader listens to.
namespace MoreMountains.MMInterface
{
	/// <summary>Asks the screen fader to fade in over the duration.</summary>
	public struct MMFadeInEvent
	{
		public float Duration;

		public MMFadeInEvent(float duration)
		{
			Duration = duration;
		}
	}

	/// <summary>Asks the screen fader to fade out over the duration.</summary>
	public struct MMFadeOutEvent
	{
		public float Duration;

		public MMFadeOutEvent(float duration)
		{
			Duration = duration;
		}
	}
}
