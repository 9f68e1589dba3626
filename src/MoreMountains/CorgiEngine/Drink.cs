/*
 * Turns a trigger contact with a player character into a one-time pickup. The pickup adds
 * drunkenness to the colliding object, adds flasks to that character's current weapon when the
 * weapon has a Flask, plays an optional sound, and then hides the drink. OnTriggerEnter2D stores
 * the collider first, because CheckIfPickable and Pick both read it. The _pickable flag blocks
 * repeat pickups until OnEnable sets it again.
 */
using UnityEngine;
using System.Collections;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this component to an object and it turn it into a drink
	/// </summary>
	[AddComponentMenu("Corgi Engine/Items/Drink")]
	public class Drink : PickableItem 
	{
		public int DrunkenessToAdd;
		public int FlasksToAdd;

		public GameObject pickSfxPrefab;

		private Rigidbody2D _rigidbody;
		private Bobbing _bobbing; 

		public bool doSpinOnPickup = true;

		private void Awake() {
			_bobbing = GetComponent<Bobbing>();

			_rigidbody = GetComponent<Rigidbody2D>();

			_pickable = true;

		}

		protected override void Pick()
		{
			// Add to drunkeness
			Drunkeness _character_Drunkeness = _collider.GetComponent<Drunkeness>();
			// The drink's own GameObject is passed along with the amount.
			_character_Drunkeness.GetDrunkeness(DrunkenessToAdd, gameObject);

			// Add a flask to the drink
			Weapon _character_Weapon = _collider.GetComponent<CharacterHandleWeapon>().CurrentWeapon;
			// Flasks are added only when the character holds a weapon and that weapon carries a
			// Flask component; otherwise FlasksToAdd has no effect.
			Flask _character_Flask = (_character_Weapon != null) ? _character_Weapon.GetComponent<Flask>() : null;

			if (_character_Flask != null)
			{
				_character_Flask.AddFlasks(FlasksToAdd);
			}

			// Add Pick Sfx to a Prefab and Instantiate it
			if (pickSfxPrefab != null)
			{
				SoundManager.Instance.InstantiateAudioSource(pickSfxPrefab, pickSfxPrefab.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
			}

		}	

		// What happens when the Player collides with us ?
		public override void OnTriggerEnter2D(Collider2D collider) {
			_collider = collider;
		    if(CheckIfPickable())
		    {
				if (_bobbing != null)
					_bobbing.shouldBob = false;

				Effects();
				MMEventManager.TriggerEvent(new PickableItemEvent(this)); 
				Pick();

				// This is cleared before the spin delay, so any trigger during the 0.25 s wait
				// fails CheckIfPickable.
				_pickable = false;

				if (doSpinOnPickup)
				{
					if (_rigidbody != null)
					{
						// An upward velocity of 4.5 units per second makes the drink rise during
						// the 0.25 s before it is deactivated.
						_rigidbody.velocity = new Vector2(0, 4.5f);
					}

					StartCoroutine(DeactivateWithDelay());
				} else {
					this.gameObject.SetActive(false);
				}
                
		    }
		}

		IEnumerator DeactivateWithDelay()
		{
			yield return new WaitForSeconds(0.25f);

			gameObject.SetActive(false);
		}

		protected override bool CheckIfPickable()
		{
			_character = _collider.GetComponent<Character>();
			
			if (_character == null)
			{
				return false;
			}
				
			// Only Player characters can pick this up; other characters are rejected even when
			// they carry the needed components.
			if (_character.CharacterType != Character.CharacterTypes.Player)
			{
				return false;
			}	
			
			if (!_pickable)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// When a deactivated drink is enabled again, it becomes pickable again.
		/// </summary>
		void OnEnable () {
			_pickable = true;
		}

	}
}
