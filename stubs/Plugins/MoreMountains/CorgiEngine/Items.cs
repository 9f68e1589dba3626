// Stand-in for the Corgi Engine: pickable items, activation zones, bobbing and the engine's events.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>Picked by a player character entering its trigger: effects, an event, the pick, then it goes.</summary>
	public class PickableItem : MonoBehaviour
	{
		public GameObject PickEffect;

		protected Collider2D _collider;
		protected Character _character;
		protected bool _pickable;

		public virtual void OnTriggerEnter2D(Collider2D collider)
		{
			_collider = collider;
			if (CheckIfPickable())
			{
				Effects();
				MMEventManager.TriggerEvent(new PickableItemEvent(this));
				Pick();
				gameObject.SetActive(false);
			}
		}

		protected virtual bool CheckIfPickable()
		{
			_character = _collider.GetComponent<Character>();
			return _character != null && _character.CharacterType == Character.CharacterTypes.Player;
		}

		protected virtual void Effects()
		{
			if (PickEffect != null)
			{
				Instantiate(PickEffect, transform.position, transform.rotation);
			}
		}

		/// <summary>What picking gives; the item types override it.</summary>
		protected virtual void Pick()
		{
		}
	}

	public class Coin : PickableItem
	{
	}

	public class Stimpack : PickableItem
	{
	}

	public class Bobbing : MonoBehaviour
	{
		public bool shouldBob = true;
	}

	/// <summary>A zone the player activates with the button; what it does is the subclass's.</summary>
	public class ButtonActivated : MonoBehaviour
	{
		public virtual void TriggerButtonAction()
		{
		}
	}

	public struct PickableItemEvent
	{
		public PickableItem PickedItem;

		public PickableItemEvent(PickableItem pickedItem)
		{
			PickedItem = pickedItem;
		}
	}

	public enum CorgiEngineEventTypes
	{
		LevelEnd,
		PlayerDeath
	}

	public struct CorgiEngineEvent
	{
		public CorgiEngineEventTypes EventType;

		public CorgiEngineEvent(CorgiEngineEventTypes eventType)
		{
			EventType = eventType;
		}
	}

	public struct MMCharacterEvent
	{
		public Character TargetCharacter;
		public MMCharacterEventTypes EventType;

		public MMCharacterEvent(Character character, MMCharacterEventTypes eventType)
		{
			TargetCharacter = character;
			EventType = eventType;
		}
	}
}
