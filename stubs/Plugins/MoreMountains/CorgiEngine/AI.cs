// Stand-in for the Corgi Engine: AI walking, shooting on sight, and path movement.
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>Walks on, turns at walls and, on MoveOnSight, walks towards a player its rays see.</summary>
	public class AIWalk : MonoBehaviour
	{
		public enum WalkBehaviours
		{
			Patrol,
			MoveOnSight
		}

		public WalkBehaviours WalkBehaviour = WalkBehaviours.Patrol;
		public bool ChangeDirectionOnWall = true;
		public float ViewDistance = 10f;
		public LayerMask MoveOnSightLayer;
		public LayerMask MoveOnSightObstaclesLayer;
		public Vector3 MoveOnSightRayOffset = Vector3.zero;
		public float StopDistance = 1f;

		protected CorgiController _controller;
		protected Character _character;
		protected CharacterHorizontalMovement _characterHorizontalMovement;
		protected CharacterDash _characterDash;
		protected Vector2 _direction;
		protected float _distanceToTarget;

		protected virtual void Awake()
		{
			_controller = GetComponent<CorgiController>();
			_character = GetComponent<Character>();
			_characterHorizontalMovement = GetComponent<CharacterHorizontalMovement>();
			_characterDash = GetComponent<CharacterDash>();
			_direction = _character != null && !_character.IsFacingRight ? Vector2.left : Vector2.right;
		}

		protected virtual void Update()
		{
			CheckForWalls();
			CheckForTarget();
			_characterHorizontalMovement.SetHorizontalMove(_direction.x);
		}

		protected virtual void CheckForWalls()
		{
			if (ChangeDirectionOnWall && ((_direction.x < 0 && _controller.State.IsCollidingLeft) || (_direction.x > 0 && _controller.State.IsCollidingRight)))
			{
				ChangeDirection();
			}
		}

		/// <summary>Turns towards a target seen left or right, unless an obstacle stands nearer; stops within StopDistance.</summary>
		protected virtual void CheckForTarget()
		{
			if (WalkBehaviour != WalkBehaviours.MoveOnSight)
			{
				return;
			}
			Vector2 origin = transform.position + MoveOnSightRayOffset;
			foreach (Vector2 direction in new[] { Vector2.left, Vector2.right })
			{
				RaycastHit2D hit = MMDebug.RayCast(origin, direction, ViewDistance, MoveOnSightLayer, Color.gray, true);
				RaycastHit2D obstacle = MMDebug.RayCast(origin, direction, ViewDistance, MoveOnSightObstaclesLayer, Color.blue, true);
				if (hit && !(obstacle && obstacle.distance < hit.distance))
				{
					_distanceToTarget = hit.distance;
					_direction = hit.distance <= StopDistance ? Vector2.zero : direction;
				}
			}
		}

		public virtual void ChangeDirection()
		{
			_direction = -_direction;
		}
	}

	/// <summary>Shooting and reloading can be switched off and on.</summary>
	public class AIShootOnSight : MonoBehaviour
	{
		public bool ShootingEnabled { get; protected set; } = true;
		public bool ReloadEnabled { get; protected set; }

		public void disableShooting() => ShootingEnabled = false;
		public void enableShooting() => ShootingEnabled = true;
		public void enableReload() => ReloadEnabled = true;
		public void disableReload() => ReloadEnabled = false;
	}

	/// <summary>Moves through its path points (relative to where it starts) over and over, at MovementSpeed.</summary>
	public class PathMovement : MonoBehaviour
	{
		public enum PossibleAccelerationType
		{
			ConstantSpeed,
			EaseOut,
			AnimationCurve
		}

		public List<Vector3> PathElements = new List<Vector3>();
		public float MovementSpeed = 1f;
		public PossibleAccelerationType AccelerationType = PossibleAccelerationType.ConstantSpeed;
		public AnimationCurve Acceleration = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
		public float MinDistanceToGoal = 0.1f;

		protected Vector3 _originalTransformPosition;
		protected IEnumerator<Vector3> _currentPoint;
		protected Vector3 _previousPoint;
		protected float _distanceToNextPoint;

		protected virtual void Start()
		{
			Initialization();
		}

		protected virtual void Initialization()
		{
			_originalTransformPosition = transform.position;
			_currentPoint = GetPathEnumerator();
			_currentPoint.MoveNext();
			_previousPoint = _currentPoint.Current;
		}

		protected virtual void Update()
		{
			if (PathElements.Count < 2)
			{
				return;
			}
			MoveAlongThePath();
			_distanceToNextPoint = Vector3.Distance(transform.position, _originalTransformPosition + _currentPoint.Current);
			if (_distanceToNextPoint < MinDistanceToGoal)
			{
				_previousPoint = _currentPoint.Current;
				_currentPoint.MoveNext();
			}
		}

		/// <summary>
		/// AccelerationType and Acceleration are ignored here, so the object always moves at
		/// constant speed with MoveTowards. Corgi Engine's PathMovement instead eases towards each
		/// point for EaseOut and follows the curve for AnimationCurve.
		/// </summary>
		public virtual void MoveAlongThePath()
		{
			transform.position = Vector3.MoveTowards(transform.position, _originalTransformPosition + _currentPoint.Current, Time.deltaTime * MovementSpeed);
		}

		protected IEnumerator<Vector3> GetPathEnumerator()
		{
			for (int index = 0; ; index = (index + 1) % PathElements.Count)
			{
				yield return PathElements[index];
			}
		}
	}
}
