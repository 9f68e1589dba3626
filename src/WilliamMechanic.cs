/*
 * Drives a boss's ranged attack. A cooldown counts down each frame. Once it expires and the boss
 * is neither dashing nor already attacking, a forward raycast looks for a TargetLayerMask hit
 * within ShootDistance. A hit farther than MinDistance starts StartShooting, which halts walking,
 * fires twice, plays a burning animation and sound, then resumes walking. A boss-stomped event
 * cancels a running attack and resets the cooldown, while the boss-shot event is received but does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class WilliamMechanic : MonoBehaviour, MMEventListener<MMBossShot>, MMEventListener<MMBossStomped>
{
    public LayerMask TargetLayerMask;
    public float MinDistance;
    public GameObject burningSfx;
  
    protected CorgiController _controller;
    protected Character _character;
    protected Animator _animator;
    protected Health _health;
    protected CharacterJump _characterJump;
    protected CharacterHandleWeapon _characterHandleWeapon;
    protected CharacterHorizontalMovement _characterHorizontalMovement;
    protected CharacterDash _characterDash;
    protected AIWalk _aiWalk;

    protected Vector2 _direction;
    protected Vector2 _startPosition;
    protected Vector2 _initialDirection;
    protected Vector3 _initialScale;
    protected float _distanceToTarget;
    protected Vector2 _raycastOrigin;
    protected RaycastHit2D _playerRaycast;
    protected Vector2 _directionShoot;

    protected Coroutine currentShootRoutine;

    protected float currentCooldown;
    public float startCooldown = 10f;
    public float shootCooldown = 5f;
    public Vector2 RaycastOriginOffset = new Vector2(0f, 0f);
    public float ShootDistance = 10f;

    protected virtual void Awake ()
    {
        _controller = GetComponent<CorgiController>();
        _character = GetComponent<Character>();
        _animator = GetComponent<Animator>();
        _characterJump = GetComponent<CharacterJump>();
        _characterHandleWeapon = GetComponent<CharacterHandleWeapon>();
        _characterDash = GetComponent<CharacterDash>();
        _characterHorizontalMovement = GetComponent<CharacterHorizontalMovement>();
        _aiWalk = GetComponent<AIWalk>();
        _health = GetComponent<Health>();
        _startPosition = transform.position;
        _initialDirection = _direction;
        _initialScale = transform.localScale;
        // The first attack can come only after startCooldown seconds, 10 by default.
        currentCooldown = startCooldown;
    }

    private void Update()
    {
        // Keeps dropping below zero while no attack starts, and StartShooting sets it back to
        // shootCooldown.
        currentCooldown -= Time.deltaTime;

        // No shot check while dashing or while an attack still runs.
        if (currentCooldown <= 0 && !_characterDash.isDashing() && currentShootRoutine == null)
        {
            _directionShoot = _character.IsFacingRight ? Vector2.right : Vector2.left;

            // The offset is mirrored on x to the side the boss faces. With offset (1, 0.5), a boss
            // at (4, 2) facing left casts from (3, 2.5).
            _raycastOrigin.x = _character.IsFacingRight ? transform.position.x + RaycastOriginOffset.x : transform.position.x - RaycastOriginOffset.x;
            _raycastOrigin.y = transform.position.y + RaycastOriginOffset.y;
            _playerRaycast = MMDebug.RayCast(_raycastOrigin, _directionShoot, ShootDistance, TargetLayerMask, Color.yellow, true);

            if (_playerRaycast)
            {
                // Hits closer than MinDistance start nothing, and the check repeats every frame
                // while the cooldown stays expired.
                if (_playerRaycast.distance > MinDistance)
                {
                    currentShootRoutine = StartCoroutine(StartShooting());
                }
            }
        }        
    }

    private void OnEnable()
    {
        this.MMEventStartListening<MMBossStomped>();
        this.MMEventStartListening<MMBossShot>();
    }

    protected virtual void OnDisable()
    {
        this.MMEventStopListening<MMBossStomped>();
        this.MMEventStopListening<MMBossShot>();
        // Deactivation stops the attack, so the next one may start once enabled again.
        currentShootRoutine = null;
    }

    public void OnMMEvent(MMBossShot eventType)
    {
       
    }

    IEnumerator StartShooting()
    {
        // Walking AI is paused and horizontal movement zeroed so the boss stands still while
        // attacking.
        _aiWalk.enabled = false;

        _characterHorizontalMovement.SetHorizontalMove(Vector2.zero.x);

        // The cooldown restarts when the attack begins. With the 5 s default it has expired before
        // the 6.2 s sequence ends, so only the null routine check prevents overlap.
        currentCooldown = shootCooldown;

        _animator.SetBool("ShootDelay", true);

        yield return new WaitForSeconds(1.5f);

        // Start then stop in the same frame, done twice with 1.2 s between.
        _characterHandleWeapon.ShootStart();
        _characterHandleWeapon.ShootStop();

        yield return new WaitForSeconds(1.2f);

        _characterHandleWeapon.ShootStart();
        _characterHandleWeapon.ShootStop();

        yield return new WaitForSeconds(1f);

        _animator.SetBool("ShootDelay", false);

        _animator.SetBool("Burning", true);

        // The sound object lives as long as the clip on the prefab's AudioSource.
        if(burningSfx != null) SoundManager.Instance.InstantiateAudioSource(burningSfx, burningSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);

        yield return new WaitForSeconds(2.5f);

        _animator.SetBool("Burning", false);

        _aiWalk.enabled = true;
        // Clearing the handle lets Update begin the next attack.
        currentShootRoutine = null;
    }

    public void OnMMEvent(MMBossStomped eventType)
    {
        // Only an attack in progress is cancelled, so a stomp while idle leaves the cooldown
        // untouched.
        if(currentShootRoutine != null)
        {
            StopCoroutine(currentShootRoutine);
            _animator.SetBool("ShootDelay", false);
            _animator.SetBool("Burning", false);

            _aiWalk.enabled = true;

            // After a cancel, the next attack is at least shootCooldown seconds away.
            currentCooldown = shootCooldown;

            currentShootRoutine = null;
        }
    }
}
