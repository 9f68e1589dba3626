using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this component to an object and it turn it into a coin
	/// </summary>
	[AddComponentMenu("Corgi Engine/Items/RocketCoin")]
	public class RocketCoin : PickableItem 
	{
		public float SpeedToAdd;
		public float TimeOfBoost;

		public GameObject pickSfxPrefab;

		protected GameObject _mainCamera;

		/// <summary>
		/// The collider must have a CharacterHorizontalMovement. At a MovementSpeed of 2.05 or
		/// more, the boost still runs for TimeOfBoost but adds 0 speed.
		/// </summary>
		protected override void Pick()
		{
			CharacterHorizontalMovement _characterHorizontalMovement = _collider.GetComponent<CharacterHorizontalMovement>();
			
			if (_characterHorizontalMovement.MovementSpeed >= 2.05)
			{
				_characterHorizontalMovement.BoostSpeed(0, TimeOfBoost);
			} else {
				_characterHorizontalMovement.BoostSpeed(SpeedToAdd, TimeOfBoost);
			}

			// Add Pick Sfx to a Prefab and Instantiate it
			if (pickSfxPrefab != null)
			{
				SoundManager.Instance.InstantiateAudioSource(pickSfxPrefab, pickSfxPrefab.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
			}
		}	
	}
}
