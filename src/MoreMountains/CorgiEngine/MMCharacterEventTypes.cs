using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A list of character event types
	/// </summary>
	public enum MMCharacterEventTypes
	{
		/// <summary>
		/// Members take implicit values from zero, so adding new kinds at the end keeps stored
		/// values stable.
		/// </summary>
		ButtonActivation,
		Jump
	}	
}
