/*
 * Trigger zone that halts an AI character's dash when it enters mid-dash and turns its walk
 * around, acting only on colliders that carry AIDashOnSight, AIWalk and CharacterDash.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

	public class DashStopper : MonoBehaviour
	{
		
		public void OnTriggerEnter2D(Collider2D collider)
		{
			
			AIDashOnSight dashOnSight = collider.GetComponent<AIDashOnSight>();
			if (dashOnSight != null)
			{	
				AIWalk AIwalk = collider.GetComponent<AIWalk>();
				CharacterDash characterDash = collider.GetComponent<CharacterDash>();
				if (AIwalk != null && characterDash != null && characterDash.isDashing())
				{
					characterDash.stopDashing();
					AIwalk.ChangeDirection();
				}
				
			}

		}
	}
