using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this script to a volume (needs a collider2D set to trigger) and it'll apply special effects to any CorgiController entering it
	/// You can add forces to the character that enters it (horizontal and vertical) : treadmill, bouncing surface, trampoline...
	/// </summary>
	[AddComponentMenu("Corgi Engine/Environment/Surface Modifier")]
	public class SurfaceModifier:MonoBehaviour 
	{
		[Header("Friction")] 
        [Information("Set a friction between 0.01 and 0.99 to get a slippery surface (close to 0 is very slippery, close to 1 is less slippery).\nOr set it above 1 to get a sticky surface. The higher the value, the stickier the surface.",InformationAttribute.InformationType.Info,false)]
		/// the friction of the level section
		public float Friction;
		public float additionalSpeed;
		public bool setForceInsteadOfAdd;
		public bool forceDirection;
		public bool blockInput;
		public bool updateAnimator;
		[Header("Force")] 
		[Information("Use these to add X or Y (or both) forces to any CorgiController that gets grounded on this surface. Adding a X force will create a treadmill (negative value > treadmill to the left, positive value > treadmill to the right). A positive y value will create a trampoline, a bouncy surface, or a jumper for example.",InformationAttribute.InformationType.Info,false)]
		/// the force to add to the character that goes on it
		public Vector2 AddedForce = Vector2.zero;
		public Character.FacingDirections forcedFaceDirection = Character.FacingDirections.Right;

		/// <summary>
		/// Applies the conditions to the character
		/// </summary>
		/// <param name="collider">Collider.</param>
		public virtual void OnTriggerStay2D(Collider2D collider)
		{
			// NameToLayer returns -1 when no "Enemies" layer exists, and then no collider is
			// excluded.
			if (collider.gameObject.layer != LayerMask.NameToLayer("Enemies")) {
				Character currentCharacter = collider.GetComponent<Character> ();
				CorgiController corgiController = collider.GetComponent<CorgiController> ();
				Animator characterAnimator = collider.GetComponent<Animator> ();
				CharacterHorizontalMovement horiMovement = collider.GetComponent<CharacterHorizontalMovement> ();
				// Colliders without a CorgiController are ignored.
				if (corgiController == null) {
					return;
				}
				if ((characterAnimator != null) && updateAnimator) {
					characterAnimator.SetBool ("OnCrowd", true);
				}

				if (blockInput) {
					horiMovement.ignoreInput = true;
				}
				// This runs on every physics step while the collider stays inside. Set replaces
				// the speed each step, while Add stacks onto it each step.
				if (setForceInsteadOfAdd) {
					corgiController.SetHorizontalForce (AddedForce.x);
					// The launch speed needed to rise AddedForce.y units under gravity is sqrt(2 *
					// height * -gravity). For example, a height of 2 with gravity -30 gives
					// sqrt(120), about 10.95. AddedForce.y must be zero or more while gravity is
					// negative, otherwise the root is NaN.
					corgiController.SetVerticalForce (Mathf.Sqrt (2f * AddedForce.y * -corgiController.Parameters.Gravity));
				} else {
					corgiController.AddHorizontalForce (AddedForce.x);
					corgiController.AddVerticalForce (Mathf.Sqrt (2f * AddedForce.y * -corgiController.Parameters.Gravity));
				}

				if (forceDirection) {
					currentCharacter.Face (forcedFaceDirection);
				}
			}


		}

		public virtual void OnTriggerExit2D(Collider2D collider)
		{
			
			// On leaving, the animator flag and input are reset even if this zone never changed
			// them.
			if (collider.gameObject.layer != LayerMask.NameToLayer("Enemies")) {  
				Animator characterAnimator = collider.GetComponent<Animator> ();
				if ((characterAnimator != null) && updateAnimator) {
					characterAnimator.SetBool ("OnCrowd", false);
				}
				CharacterHorizontalMovement horiMovement = collider.GetComponent<CharacterHorizontalMovement> ();
				Drunkeness characterDrunkeness = collider.GetComponent<Drunkeness> ();
				if (horiMovement != null) {
					horiMovement.resetSpeedToOriginal ();
				}
				if (characterDrunkeness != null) {
					collider.GetComponent<Drunkeness> ().interpreteDrunkenessOnlyForSpeed ();
				}
				if (horiMovement != null) {
					horiMovement.ignoreInput = false;
				}
			}
		}
	}
}
