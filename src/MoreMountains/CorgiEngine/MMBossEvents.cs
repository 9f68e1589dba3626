using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Fired through MMEventManager when a boss takes damage.
	/// </summary>
	public struct MMBossDamagedEvent
	{
	}

	/// <summary>
	/// Fired through MMEventManager when a boss is shot.
	/// </summary>
	public struct MMBossShot
	{
	}

	/// <summary>
	/// Fired through MMEventManager when a boss is stomped.
	/// </summary>
	public struct MMBossStomped
	{
	}
}
