// Stand-in for the Corgi Engine: the character, its states and its controller.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class CharacterStates
	{
		public enum MovementStates
		{
			Idle,
			Jumping,
			Dashing
		}

		public enum CharacterConditions
		{
			Normal,
			Frozen,
			Drunk,
			SuperDrunk
		}
	}

	/// <summary>A player or AI character: its type, facing, movement state and condition.</summary>
	public class Character : MonoBehaviour
	{
		public enum CharacterTypes
		{
			Player,
			AI
		}

		public enum FacingDirections
		{
			Left,
			Right
		}

		public CharacterTypes CharacterType = CharacterTypes.AI;
		public string PlayerID = "";
		public bool IsFacingRight = true;
		public MMStateMachine<CharacterStates.MovementStates> MovementState;
		public MMStateMachine<CharacterStates.CharacterConditions> ConditionState;

		/// <summary>Set by pukeReady, cleared by pukeUnready.</summary>
		public bool IsPukeReady { get; protected set; }

		protected CharacterStates.CharacterConditions _conditionStateBeforeFreeze;

		protected virtual void Awake()
		{
			MovementState = new MMStateMachine<CharacterStates.MovementStates>(gameObject, true);
			ConditionState = new MMStateMachine<CharacterStates.CharacterConditions>(gameObject, true);
		}

		public virtual void Face(FacingDirections facingDirection)
		{
			IsFacingRight = facingDirection == FacingDirections.Right;
		}

		/// <summary>Frozen until UnFreeze, which gives back the condition from before.</summary>
		public virtual void Freeze()
		{
			if (ConditionState.CurrentState != CharacterStates.CharacterConditions.Frozen)
			{
				_conditionStateBeforeFreeze = ConditionState.CurrentState;
			}
			ConditionState.ChangeState(CharacterStates.CharacterConditions.Frozen);
		}

		public virtual void UnFreeze()
		{
			ConditionState.ChangeState(_conditionStateBeforeFreeze);
		}

		public void pukeReady() => IsPukeReady = true;

		public void pukeUnready() => IsPukeReady = false;
	}

	/// <summary>Holds the forces acting on a character and the collision flags that physics would report.</summary>
	public class CorgiController : MonoBehaviour
	{
		public CorgiControllerState State = new CorgiControllerState();
		public CorgiControllerParameters Parameters = new CorgiControllerParameters();
		public Vector2 Speed { get; protected set; }

		public void SetForce(Vector2 force) => Speed = force;
		public void SetHorizontalForce(float x) => Speed = new Vector2(x, Speed.y);
		public void SetVerticalForce(float y) => Speed = new Vector2(Speed.x, y);
		public void AddHorizontalForce(float x) => Speed = new Vector2(Speed.x + x, Speed.y);
		public void AddVerticalForce(float y) => Speed = new Vector2(Speed.x, Speed.y + y);
	}

	public class CorgiControllerState
	{
		public bool IsCollidingLeft;
		public bool IsCollidingRight;
		public bool IsGrounded;
	}

	public class CorgiControllerParameters
	{
		public float Gravity = -30f;
	}

	/// <summary>Hit points; firstTimeActivated is set when the object is first enabled.</summary>
	public class Health : MonoBehaviour
	{
		public int InitialHealth = 10;
		public int MaximumHealth = 10;
		public int CurrentHealth;
		public bool SpecialAbilityInvulnerable;
		[HideInInspector]
		public bool firstTimeActivated;

		protected virtual void OnEnable()
		{
			CurrentHealth = InitialHealth;
			firstTimeActivated = true;
		}

		public virtual void ResetHealthToMaxHealth()
		{
			CurrentHealth = MaximumHealth;
		}
	}

	public class DamageOnTouch : MonoBehaviour
	{
	}

	public class Stompable : MonoBehaviour
	{
		public bool performDashOnStomp = true;
	}
}
