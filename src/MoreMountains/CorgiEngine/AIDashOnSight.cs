using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A simple AI character controller component that will dash when a Player gets in its line of sight
    /// and nothing on the blocking layers stands in between.
    /// </summary>
    public class AIDashOnSight : MonoBehaviour
    {
        /// <summary>
        /// ShootDistance is the length of both the target ray and the blocking ray.
        /// </summary>
        [Header("Behaviour")]
        [Information("Add this component to a CorgiController2D and it will try to kill your player on sight. This component requires a CharacterShoot component, and will simply tell it to press the trigger whenever a Player crosses its sight.",InformationAttribute.InformationType.Info,false)]
        public float ShootDistance = 10f;

        /// the layermask to target (player)
        public LayerMask TargetLayerMask;
        public LayerMask BlockingMask;
        /// <summary>
        /// Targets at MinDistance or closer do not trigger a dash.
        /// </summary>
        public float MinDistance;

        public bool stopDashingOnHit = false;

        public Vector2 RaycastOriginOffset = new Vector2(0f, 0f);

        public bool stopUpdate = false;
        public Vector2 dashKnockbackForce = Vector2.zero;

        protected Vector2 _direction;

        protected Character _character;
        protected Animator _animator;

        protected Vector2 _raycastOrigin;
        protected RaycastHit2D _playerRaycast;
		protected RaycastHit2D _blockingRaycast;

        protected CharacterDash _characterDash;
        protected AIWalk _aiWalk;

        /// <summary>
        /// On Awake()
        /// we grab the components we need
        /// </summary>
        protected virtual void Awake()
        {
            _character = GetComponent<Character>();
            _animator = GetComponent<Animator>();
            _characterDash = GetComponent<CharacterDash>();

            _aiWalk = GetComponent<AIWalk>();
        }

        /// <summary>
        /// Each frame, we cast a ray in the direction the character is facing ; if it hits the player and nothing blocks the way, we dash.
        /// </summary>
        protected virtual void Update()
        {
            // Visibility toggles stopUpdate, so the AI only looks for targets while its renderer
            // is seen by some camera. In the editor, the scene view camera also counts.
            if(!stopUpdate)
            {
                if ((_character == null) || (_characterDash == null))
                {
                    return;
                }

                // we determine the origin of our ray
                _direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
                // The x offset is mirrored by facing. An offset of 0.5 at x 10 casts from 10.5
                // facing right and from 9.5 facing left.
                _raycastOrigin.x = _character.IsFacingRight ? transform.position.x + RaycastOriginOffset.x : transform.position.x - RaycastOriginOffset.x;
                _raycastOrigin.y = transform.position.y + RaycastOriginOffset.y;

                // we cast the ray and check what we've hit
                _playerRaycast = MMDebug.RayCast(_raycastOrigin, _direction, ShootDistance, TargetLayerMask, Color.yellow, true);
				_blockingRaycast = MMDebug.RayCast(_raycastOrigin, _direction, ShootDistance, BlockingMask, Color.yellow, true);

                // if the agent can see its target (that it has hit something on TargetLayerMask
                if ((_playerRaycast) && (_playerRaycast.distance > MinDistance))
                {
                    // A missed ray reports distance 0, so a zero blocking distance means nothing
                    // is in the way. Otherwise the player must be nearer than the first blocker.
                    if ((_playerRaycast.distance < _blockingRaycast.distance) || (_blockingRaycast.distance == 0f))
                    {
                        // A non-zero force replaces the dash's default force.
                        if(dashKnockbackForce != Vector2.zero)
                        {
                            _characterDash.StartDash(dashKnockbackForce);
                        }
                        else
                        {
                            _characterDash.StartDash();
                        }
                    }
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if(stopDashingOnHit)
            {
                // Any trigger contact counts, not only the player. With stopDashingOnHit set, both
                // CharacterDash and AIWalk must be present.
                if(_characterDash.isDashing())
                {
                    _characterDash.stopDashing();
                    _aiWalk.ChangeDirection();
                }
            }
        }

        /// <summary>
        /// These Unity callbacks fire only when a Renderer is on this same object.
        /// </summary>
        private void OnBecameInvisible()
        {
            stopUpdate = true;
        }

        private void OnBecameVisible()
        {
            stopUpdate = false;
        }
    }
}
