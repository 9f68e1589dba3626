/*
 * Moves this object toward a target Transform at a set speed each frame, then spawns an optional
 * impact effect and sound and destroys itself on arrival. Initialize must run before the first
 * Update, because Update reads the destination it stores. Initialize may also flip the sprite and
 * start a looping sound, which is destroyed when this component is disabled or destroyed.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	[AddComponentMenu("Corgi Engine/Character/AI/Pathed Projectile")]
	
	public class PathedProjectile : MonoBehaviour 
	{
		[Information("A GameObject with this component will move towards its target and get destroyed when it reaches it. Here you can define what object to instantiate on impact. Use the Initialize method to set its destination and speed.",InformationAttribute.InformationType.Info,false)] 
		public GameObject DestroyEffect;
		public GameObject DestroySfx;
		public GameObject loopSfx;
		protected SpriteRenderer _spriteRenderer;
		private AudioSource currentLoopSfx;
		protected Transform _destination;
		protected float _speed;
		public bool shouldFlip = true;
		/// <summary>
		/// On Awake, we grab our sprite renderer 
		/// </summary>
		private void Awake()
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

        /// <summary>
        /// Initializes the selected GameObject with a set destination and speed
        /// </summary>
        /// <param name="destination">Transform.</param>
        /// <param name="speed">Speed.</param>
        public virtual void Initialize(Transform destination, float speed)
		{
			// The flip is decided once, from positions at call time: only when the target lies to
			// the right (greater x) and shouldFlip is set.
			if (transform.position.x < destination.position.x && shouldFlip) {
                _spriteRenderer.flipX = true;
            }
			if (loopSfx != null) {
				// The returned AudioSource is kept so OnDestroy and OnDisable can remove the
				// looping sound.
				currentLoopSfx = SoundManager.Instance.InstantiateAudioSource(loopSfx, -1, transform.position,
                transform.rotation);
        	}
            _destination = destination;
			_speed = speed;
		}

		private void OnDestroy() {
			if (currentLoopSfx != null) {
				Destroy(currentLoopSfx.gameObject);
			}
		}
		private void OnDisable() {
			if (currentLoopSfx != null) {
				Destroy(currentLoopSfx.gameObject);
			}
		}

        /// <summary>
        /// At Update, moves the object towards its destination, and if it's close enough
        /// destroys itself and spawns a new object if needed
        /// </summary>
        protected virtual void Update()
		{
			// MoveTowards never overshoots, so each frame moves at most speed × deltaTime; for
			// example, speed 10 at 0.02 s per frame gives 0.2 units.
			transform.position = Vector3.MoveTowards(transform.position, _destination.position, Time.deltaTime*_speed);
			float distance = (_destination.transform.position - transform.position).sqrMagnitude;
			// Squared distance of 0.0001 means arrival within 0.01 units.
			if (distance > 0.0001f )
			{
			    return;
			}
			else
			{
				if (DestroyEffect != null)
				{
					Instantiate(DestroyEffect, transform.position, transform.rotation);
				} 
				if (DestroySfx != null)
				{
					// The sound's lifetime is its clip's length, so DestroySfx needs an
					// AudioSource with a clip.
					SoundManager.Instance.InstantiateAudioSource(DestroySfx, DestroySfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
				}
				Destroy(this.gameObject);
			}			
		}

		public void setDestroySfx(GameObject destroySfx) {
			DestroySfx = destroySfx;
		}
	}

}
