// Stand-in for the Corgi Engine: character abilities (horizontal movement, dash, jump, weapons).
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>Initialised on Start; handles input and processes itself every frame.</summary>
	public class CharacterAbility : MonoBehaviour
	{
		protected Character _character;
		protected CorgiController _controller;
		protected InputManager _inputManager;

		protected virtual void Start()
		{
			Initialization();
		}

		protected virtual void Initialization()
		{
			_character = GetComponent<Character>();
			_controller = GetComponent<CorgiController>();
			_inputManager = InputManager.Instance;
		}

		protected virtual void Update()
		{
			HandleInput();
			ProcessAbility();
		}

		/// <summary>Hooks for the abilities that read input or act every frame.</summary>
		protected virtual void HandleInput()
		{
		}

		public virtual void ProcessAbility()
		{
		}

		protected virtual void OnEnable()
		{
		}
	}

	/// <summary>Walks at MovementSpeed in the direction set, facing it, unless frozen or dashing.</summary>
	public class CharacterHorizontalMovement : CharacterAbility
	{
		public float MovementSpeed = 8f;
		public bool ignoreInput;

		protected float _horizontalMovement;
		protected float _originalMovementSpeed;

		protected override void Initialization()
		{
			base.Initialization();
			_originalMovementSpeed = MovementSpeed;
		}

		public void SetHorizontalMove(float value) => _horizontalMovement = value;

		public override void ProcessAbility()
		{
			if (_controller == null || _character.MovementState.CurrentState == CharacterStates.MovementStates.Dashing)
			{
				return;
			}
			if (_character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Frozen)
			{
				_controller.SetHorizontalForce(0f);
				return;
			}
			if (_horizontalMovement != 0f && _horizontalMovement > 0f != _character.IsFacingRight)
			{
				_character.Face(_horizontalMovement > 0f ? Character.FacingDirections.Right : Character.FacingDirections.Left);
			}
			_controller.SetHorizontalForce(_horizontalMovement * MovementSpeed);
		}

		/// <summary>Raises the speed for the duration, then takes the boost back.</summary>
		public void BoostSpeed(float speedToAdd, float duration) => StartCoroutine(Boost(speedToAdd, duration));

		IEnumerator Boost(float speedToAdd, float duration)
		{
			MovementSpeed += speedToAdd;
			yield return new WaitForSeconds(duration);
			MovementSpeed -= speedToAdd;
		}

		public void resetSpeedToOriginal() => MovementSpeed = _originalMovementSpeed;
	}

	/// <summary>A dash in the facing direction that lasts DashDistance / DashForce seconds.</summary>
	public class CharacterDash : CharacterAbility
	{
		public float DashDistance = 3f;
		public float DashForce = 40f;

		protected bool _dashing;
		protected Coroutine _dashCoroutine;

		public bool isDashing() => _dashing;

		public void StartDash() => StartDash(new Vector2(DashForce, 0f));

		/// <summary>Starts a dash unless one is running.</summary>
		public void StartDash(Vector2 force)
		{
			if (!_dashing)
			{
				_dashCoroutine = StartCoroutine(Dash(force));
			}
		}

		/// <summary>Ends any running dash and starts a new one.</summary>
		public void StartDashInstantly()
		{
			stopDashing();
			StartDash();
		}

		IEnumerator Dash(Vector2 force)
		{
			_dashing = true;
			_character.MovementState.ChangeState(CharacterStates.MovementStates.Dashing);
			_controller.SetForce(new Vector2(_character.IsFacingRight ? force.x : -force.x, force.y));
			yield return new WaitForSeconds(DashDistance / DashForce);
			stopDashing();
		}

		public void stopDashing()
		{
			if (_dashCoroutine != null)
			{
				StopCoroutine(_dashCoroutine);
				_dashCoroutine = null;
			}
			if (_dashing)
			{
				_dashing = false;
				_controller.SetForce(Vector2.zero);
				_character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);
			}
		}
	}

	/// <summary>A jump as high as JumpHeight, announced as a character event.</summary>
	public class CharacterJump : CharacterAbility
	{
		public float JumpHeight = 3f;

		public void JumpStart()
		{
			_controller.SetVerticalForce(Mathf.Sqrt(2f * JumpHeight * -_controller.Parameters.Gravity));
			_character.MovementState.ChangeState(CharacterStates.MovementStates.Jumping);
			MMEventManager.TriggerEvent(new MMCharacterEvent(_character, MMCharacterEventTypes.Jump));
		}
	}

	/// <summary>Holds the current weapon and pulls its trigger.</summary>
	public class CharacterHandleWeapon : CharacterAbility
	{
		public Weapon CurrentWeapon;

		public void ChangeWeapon(Weapon newWeapon) => CurrentWeapon = newWeapon;

		public void ShootStart() => CurrentWeapon?.WeaponInputStart();

		public void ShootStop() => CurrentWeapon?.WeaponInputStop();
	}

	/// <summary>Counts the shots its trigger fires.</summary>
	public class Weapon : MonoBehaviour
	{
		public int ShotsFired { get; protected set; }
		public bool TriggerPressed { get; protected set; }

		public void WeaponInputStart()
		{
			TriggerPressed = true;
			ShotsFired++;
		}

		public void WeaponInputStop() => TriggerPressed = false;
	}
}
