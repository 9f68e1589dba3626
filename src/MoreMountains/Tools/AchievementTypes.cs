using System;
using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>
	/// The possible types of achievements
	/// </summary>
	public enum AchievementTypes
	{ 
		/// <summary>
		/// Members take implicit values from zero, so reordering them changes any stored
		/// achievement type.
		/// </summary>
		Simple, 
		Progress 
	}
}
