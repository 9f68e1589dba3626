using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Sits on the flask weapon and keeps how many flasks the player carries; the HUD shows the count.
	/// </summary>
	public class Flask : MonoBehaviour
	{
		public int CurrentFlasks;

		public void AddFlasks(int flasks)
		{
			CurrentFlasks += flasks;
			GUIManager.Instance.RefreshFlasks(CurrentFlasks);
		}
	}
}
