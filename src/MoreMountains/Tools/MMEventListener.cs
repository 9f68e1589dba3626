namespace MoreMountains.Tools
{
	/// <summary>
	/// A basic MMEvent (specified type) listener
	/// </summary>
	public interface MMEventListener<T> : MMEventListenerBase
	{
		/// <summary>
		/// Catches MMEvents and triggers what's on the other side
		/// </summary>
		void OnMMEvent(T eventType);
	}
}
