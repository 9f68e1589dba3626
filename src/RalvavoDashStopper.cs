/*
 * Trigger zone for boss-tagged colliders that halts a dash in progress without turning the walker
 * around, and tells any RalvavoMechanic on the boss to start stomping.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

	public class RalvavoDashStopper : MonoBehaviour
	{
		
		public void OnTriggerEnter2D(Collider2D collider)
		{
			// Colliders without this tag are ignored entirely.
			if (collider.CompareTag("BossEnemy"))
			{

				AIDashOnSight dashOnSight = collider.GetComponent<AIDashOnSight>();
				if (dashOnSight != null)
				{
					AIWalk AIwalk = collider.GetComponent<AIWalk>();
					CharacterDash characterDash = collider.GetComponent<CharacterDash>();
					if (AIwalk != null && characterDash != null && characterDash.isDashing())
					{
						characterDash.stopDashing();
					}

				}

				// Stomping starts whenever a boss with RalvavoMechanic enters, whether or not it
				// was dashing.
				RalvavoMechanic mechanic = collider.GetComponent<RalvavoMechanic>();
				if (mechanic != null)
				{
					mechanic.startStomping();
				}
			}
		}
	}
