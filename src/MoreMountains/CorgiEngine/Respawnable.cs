using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A simple Respawnable interface, used by checkpoints and LevelManager to respawn the player
	/// </summary>
	public interface Respawnable
	{
		/// <summary>
		/// Called with the checkpoint the player respawns at, letting each implementer reset its
		/// own state.
		/// </summary>
		void OnPlayerRespawn(CheckPoint checkpoint, Character player);
	}
}
