/*
 * An enemy that scans to its left with a ray each frame while on screen. When it sees something on
 * MoveOnSightLayer and no obstacle lies nearer, it switches on horizontal movement and the running
 * animation, once only. A stopper trigger later calls stopAndStartPortal, which halts it and runs
 * a timed chain of animator states and sounds. The chain ends by destroying the object, and the
 * castingPortal flag keeps scanning off during it.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

/// <summary>
/// Components of this class will detect behind them, and if they encounter a player, they'll start walking towards it.
/// </summary>
public class Schatzluzi : MonoBehaviour 
{

    public float ViewDistance = 10f;
    public LayerMask MoveOnSightLayer;
    public LayerMask MoveOnSightObstaclesLayer;
    public Vector3 MoveOnSightRayOffset = new Vector3(0f,0f,0f);

	public GameObject startRunningSfx;
	public GameObject castingPortalSfx;
	public GameObject jumpThroughPortalSfx;

	public float idlePortalTime = 1.2f;

	private Animator _animator;
	protected float _distanceToTarget;
	protected Vector2 _direction;
	protected bool castingPortal = false;
	protected bool alreadyStartedRunning = false;

 	void Awake()  {
		_animator =  GetComponent<Animator>();
    }
 
	protected bool stopUpdate = false;
 
	void Update(){
		// Visibility callbacks toggle stopUpdate, so scanning is paused while off screen and stays
		// off once the portal sequence has begun.
		if(!stopUpdate && !castingPortal){
			CheckForTarget();
		}
	}
     
 	void OnBecameInvisible()
	{
		stopUpdate = true;
	}
 
	void OnBecameVisible()
	{
		stopUpdate = false;
	}

	/// <summary>
	/// Called at Update(), checks for potential targets on sight and go after them
	/// </summary>
	protected virtual void CheckForTarget()
	{
		bool test = false;
		_distanceToTarget = 0f;
		// The offset moves the ray start away from the pivot, for example up to eye height, and
		// both rays share it.
		Vector2 origin = transform.position + MoveOnSightRayOffset;

		// we cast our rays
		RaycastHit2D raycastLeft = MoreMountains.Tools.MMDebug.RayCast(origin,Vector2.left,ViewDistance,MoveOnSightLayer,Color.gray,true);

		// Only the left direction is tested, and the hit distance is kept so the obstacle ray can
		// be compared against it.
		if (raycastLeft)
		{
			test = true;
			_direction = Vector2.left;
			_distanceToTarget = raycastLeft.distance;
		}

		// we check if there's a solid object in there
		if (test)
		{
			// The obstacle ray uses the same origin, direction and length, so the distances of the
			// two hits can be compared directly.
			RaycastHit2D raycastObstacle = MoreMountains.Tools.MMDebug.RayCast(origin,_direction,ViewDistance,MoveOnSightObstaclesLayer,Color.blue,true);

			// if we found an obstacle, and it's closer than the player, we abort
			if (raycastObstacle && (_distanceToTarget > raycastObstacle.distance))
			{
				// A wall nearer than the target blocks sight, and the scan simply repeats next
				// frame.
				return;
			} 
			else

			if (!alreadyStartedRunning)
			{
				// we play the start running sound
				if (startRunningSfx != null)
				{
				// The sound object is kept alive for its clip length, so the prefab needs an
				// AudioSource with a clip assigned.
				MoreMountains.CorgiEngine.SoundManager.Instance.InstantiateAudioSource(
					startRunningSfx,
					startRunningSfx.GetComponent<AudioSource>().clip.length, 
					transform.position,
					transform.rotation);
				}

			// AlwaysAnimate keeps the animator updating even when the renderer is off screen, so
			// the run animation doesn't freeze mid-chase.
			_animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

			//we start the movement of Schatzluzi.
			GetComponent<CharacterHorizontalMovement>().enabled = true;
			_animator.SetBool("Running", true);
			_animator.SetBool("CastingPortal",false);
			_animator.SetBool("IdleBeforePort",false);
			_animator.SetBool("JumpThroughPortal",false);
			// This flag is never reset, so later sightings skip the sound and the movement setup
			// entirely.
			alreadyStartedRunning = true;
			}
		}
	}

	/// <summary>
	/// Sets castingPortal first, so Update stops scanning. It then disables movement and zeroes the
	/// horizontal force so the character halts in place.
	/// </summary>
	public void stopAndStartPortal() {
		castingPortal = true;
		GetComponent<CharacterHorizontalMovement>().enabled = false;
		GetComponent<CorgiController>().SetHorizontalForce(0);

		StartCoroutine(startPortal());
	}

	/// <summary>
	/// Each stage sets all four bools so only one state is true at a time. With defaults the chain
	/// lasts 0.5 + 1.2 + 0.5 = 2.2 seconds.
	/// </summary>
	IEnumerator startPortal(){
		if (castingPortalSfx != null) {
			MoreMountains.CorgiEngine.SoundManager.Instance.InstantiateAudioSource(
				castingPortalSfx,
				castingPortalSfx.GetComponent<AudioSource>().clip.length, 
				transform.position,
				transform.rotation);
		}
		_animator.SetBool("Running", false);
		_animator.SetBool("CastingPortal",true);
		_animator.SetBool("IdleBeforePort",false);
		_animator.SetBool("JumpThroughPortal",false);

		yield return new WaitForSeconds(0.5f);

		_animator.SetBool("Running", false);
		_animator.SetBool("CastingPortal",false);
		_animator.SetBool("IdleBeforePort",true);
		_animator.SetBool("JumpThroughPortal",false);

		yield return new WaitForSeconds(idlePortalTime);

		if (jumpThroughPortalSfx != null) {
			MoreMountains.CorgiEngine.SoundManager.Instance.InstantiateAudioSource(
				jumpThroughPortalSfx,
				jumpThroughPortalSfx.GetComponent<AudioSource>().clip.length, 
				transform.position,
				transform.rotation);
		}

		_animator.SetBool("Running", false);
		_animator.SetBool("CastingPortal",false);
		_animator.SetBool("IdleBeforePort",false);
		_animator.SetBool("JumpThroughPortal",true);

		yield return new WaitForSeconds(0.5f);

		// Destroying the GameObject also ends this coroutine.
		Destroy (this.gameObject);
	}
}
