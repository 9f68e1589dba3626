/*
 * Drives a boss that walks toward a player it spots by horizontal raycasts, and breaks off walking
 * for scripted sequences run as MEC coroutines. Two things start a sequence: bumping a wall in the
 * walk direction, or losing sight of the player for 3 seconds. Either one sets stopUpdate,
 * disables stomping and touch damage, and freezes the character first. In the BOTTOM area both
 * sequences teleport to the gong, start its hitting, then teleport to a bottom position picked by
 * the player's position; the wall sequence also punches and fires once first. Each coroutine ends
 * by restoring those components and clearing stopUpdate, which resumes Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using MEC;

/// <summary>
/// Boss walk behaviour: moves towards the player on sight, shoots when bumping into a wall and teleports to the gong
/// </summary>
public class AleaAIWalk : AIWalk {
    public float freezeDurationOnWallHit;
    public GameObject shootSfx;
    public GameObject teleportSfx;
    /// <summary>
    /// Fire effect whose Animator and BoxCollider2D are switched together by setRedFireActive; it
    /// burns from the wall hit until shortly after the shot.
    /// </summary>
    public GameObject redFire;

    /// <summary>
    /// True while a shoot or teleport coroutine owns the boss; Update does nothing then, so no
    /// second sequence can start on top of the running one.
    /// </summary>
    private bool stopUpdate = false;
    private CameraController _cameraController;
    private BossArenaAreaManager _areaManager;
    private GameObject _player;
    private Stompable _stompable;
    private CharacterHandleWeapon _handleWeapon;
    private TeleportPosition gongTeleportPosition;
    /// <summary>
    /// Filled from every object tagged BossTeleportPosition_2; getBottomLevelTeleportPosition reads
    /// only entries 0 and 1.
    /// </summary>
    private TeleportPosition[] bottomLevelTeleportPosition;
    private AleaGong aleaGong;
    private Animator _animator;
    private DamageOnTouch _damageOnTouch;
    private BoxCollider2D redFireDamageCollider;
    private Animator redFireAnimator;
    /// <summary>
    /// Seconds summed only over frames where neither raycast hits; it is reset whenever the player
    /// is seen, and reaching 3 triggers a teleport.
    /// </summary>
    private float playerNotSeenCounter = 0f;

    /// <summary>
    /// Caches components and looks up scene objects by tag once; each tagged object must be in the
    /// scene, or the chained GetComponent call throws a NullReferenceException.
    /// </summary>
    void Start() {
        _character = GetComponent<Character>();
        _stompable = GetComponentInChildren<Stompable>();
        _handleWeapon = GetComponent<CharacterHandleWeapon>();
        _animator = GetComponent<Animator>();
        _damageOnTouch = GetComponent<DamageOnTouch>();
        _cameraController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraController>();
        _player = GameObject.FindGameObjectWithTag("Player");
        _areaManager = GameObject.FindGameObjectWithTag("BossArenaAreaManager").GetComponent<BossArenaAreaManager>();

        gongTeleportPosition = GameObject.FindGameObjectWithTag("BossTeleportPosition").GetComponent<TeleportPosition>();
        GameObject[] bottomPositions = GameObject.FindGameObjectsWithTag("BossTeleportPosition_2");
        bottomLevelTeleportPosition = new TeleportPosition[bottomPositions.Length];
        for (int i = 0; i < bottomPositions.Length; i++) {
            bottomLevelTeleportPosition[i] = bottomPositions[i].GetComponent<TeleportPosition>();
        }

        aleaGong = GameObject.FindGameObjectWithTag("BossHorizontalSpawner").GetComponent<AleaGong>();
        redFireDamageCollider = redFire.GetComponent<BoxCollider2D>();
        redFireAnimator = redFire.GetComponent<Animator>();
    }

    /// <summary>
    /// Wall checks run every frame. Target search is skipped while dashing, and also whenever no
    /// CharacterDash is set; in that case the boss keeps whatever direction it has.
    /// </summary>
    protected override void Update() {
        if (!stopUpdate) {
            CheckForWalls();
            if (_characterDash != null) {
                if (!_characterDash.isDashing()) {
                    CheckForTarget();
                }
            }
            // Applies _direction.x every frame, so a zero direction set by CheckForTarget holds
            // the boss in place.
            _characterHorizontalMovement.SetHorizontalMove(_direction.x);
        }
    }

    /// <summary>
    /// Only a wall on the side the boss is moving toward counts; with _direction.x at 0 neither
    /// test passes, so a stopped boss never shoots.
    /// </summary>
    protected override void CheckForWalls() {
        if (!ChangeDirectionOnWall) {
            return;
        }

        // if alea hits a wall shoot with the gun and teleport to the gong
        if ((_direction.x < 0 && _controller.State.IsCollidingLeft) || (_direction.x > 0 && _controller.State.IsCollidingRight)) {
            // Blocks Update before the coroutine starts, so the same collision cannot launch a
            // second sequence on the next frame.
            stopUpdate = true;

            _stompable.performDashOnStomp = false;
            _stompable.enabled = false;
            _damageOnTouch.enabled = false;

            _character.Freeze();
            setRedFireActive(true);
            MEC.Timing.RunCoroutine(_shoot(), "Alea");
        }
    }

    //Searches for targets by raycasting to the left and to the right
    protected override void CheckForTarget() {
        // Only MoveOnSight walks search; other behaviours keep their direction and never advance
        // the lost-sight timer.
        if (WalkBehaviour != WalkBehaviours.MoveOnSight) {
            return;
        }
        bool playerSeen = false;
        _distanceToTarget = 0;

        // We cast a ray towards the target in the list
        Vector2 raycastOrigin = transform.position + MoveOnSightRayOffset;
        RaycastHit2D hit = MMDebug.RayCast(raycastOrigin, Vector2.left, ViewDistance, MoveOnSightLayer, Color.gray, true);
        if (hit) {
            playerSeen = true;
            _direction = Vector2.left;
            _distanceToTarget = hit.distance;
        }
        // The right ray is tested last, so if both rays hit, the boss heads right and
        // _distanceToTarget holds the right-hand distance.
        hit = MMDebug.RayCast(raycastOrigin, Vector2.right, ViewDistance, MoveOnSightLayer, Color.gray, true);
        if (hit) {
            playerSeen = true;
            _direction = Vector2.right;
            _distanceToTarget = hit.distance;
        }

        // Example with StopDistance 2: a hit at 1.5 zeroes the direction and the boss stands
        // still; a hit at 4 keeps it walking toward the player; frames with no hit add their
        // deltaTime to the counter.
        if (!playerSeen) {
            playerNotSeenCounter += Time.deltaTime;
        }
        // if player is within stop distance
        else if (_distanceToTarget <= StopDistance) {
            playerNotSeenCounter = 0f;
            _direction = Vector2.zero;
        }
        // If player is visible we trigger a raycast for obstacle
        else {
            RaycastHit2D obstacleHit = MMDebug.RayCast(raycastOrigin, _direction, ViewDistance, MoveOnSightObstaclesLayer, Color.blue, true);
            playerNotSeenCounter = 0f;
        }

        // Checked every frame; at 60 frames per second, about 180 unseen frames reach the
        // threshold.
        if (playerNotSeenCounter >= 3f) {
            playerNotSeenCounter = 0f;
            stopUpdate = true;

            _stompable.performDashOnStomp = false;
            _stompable.enabled = false;
            _damageOnTouch.enabled = false;

            _character.Freeze();
            MEC.Timing.RunCoroutine(_teleport(), "Alea");
        }

    }

    /// <summary>
    /// Timeline in BOTTOM: 1 + 0.5 + 0.25 + 0.25 + 0.75 + 0.5 + 0.25 + 1 + 0.25 + 0.5 = 5.25 s
    /// frozen. In any other area only the first 1.75 s apply.
    /// </summary>
    private IEnumerator<float> _shoot() {
        //rotate towards player, he doesn't actually know about you when you are in the player layer
        if (_character.IsFacingRight) {
            _character.Face(Character.FacingDirections.Left);
        }
        else {
            _character.Face(Character.FacingDirections.Right);
        }

        _animator.SetBool("Punch", true);
        yield return Timing.WaitForSeconds(1f);

        if(shootSfx != null) SoundManager.Instance.InstantiateAudioSource(shootSfx, shootSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
        // Starting and stopping in the same frame pulls the trigger once instead of holding it.
        _handleWeapon.ShootStart();
        _handleWeapon.ShootStop();

        yield return Timing.WaitForSeconds(0.5f);

        // From here the fire no longer deals damage, 1.5 s after the wall hit.
        setRedFireActive(false);

        yield return Timing.WaitForSeconds(0.25f);
        _animator.SetBool("Punch", false);

        // Only BOTTOM runs the gong sequence; this branch matches the BOTTOM branch of _teleport
        // step for step.
        if (_areaManager.currentArea == BossArenaAreaManager.BossArenaAreaIdentifier.BOTTOM) {
            _animator.SetBool("TeleportStart", true);

            //teleport to gong black box
            yield return Timing.WaitForSeconds(0.25f);
            _animator.SetBool("TeleportStart", false);

            if(teleportSfx != null) SoundManager.Instance.InstantiateAudioSource(teleportSfx, teleportSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
            // The position is set directly while the character is frozen, between the
            // TeleportStart and TeleportEnd animations.
            transform.position = gongTeleportPosition.transform.position;
            _character.Face(gongTeleportPosition.facingDirection);
            _animator.SetBool("TeleportEnd", true);
            
            yield return Timing.WaitForSeconds(0.75f);
            _animator.SetBool("TeleportEnd", false);

            _character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);

            yield return Timing.WaitForSeconds(0.5f);
            // hit gong
            _animator.SetBool("GongHitting", true);
            yield return Timing.WaitForSeconds(0.25f);
            aleaGong.startGongHitting();
            yield return Timing.WaitForSeconds(1f);

            _animator.SetBool("GongHitting", false);

            // teleport to bottom teleportposition

            TeleportPosition newBottomPosition = getBottomLevelTeleportPosition();

            _animator.SetBool("TeleportStart", true);
            yield return Timing.WaitForSeconds(0.25f);
            _animator.SetBool("TeleportStart", false);

            if(teleportSfx != null) SoundManager.Instance.InstantiateAudioSource(teleportSfx, teleportSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
            transform.position = newBottomPosition.transform.position;
            _character.Face(newBottomPosition.facingDirection);
            _animator.SetBool("TeleportEnd", true);

            yield return Timing.WaitForSeconds(0.5f);
            _animator.SetBool("TeleportEnd", false);

            // The walk direction follows the arrival facing, so the next Update moves the boss the
            // way it looks.
            _direction = newBottomPosition.facingDirection == Character.FacingDirections.Right ? Vector2.right : Vector2.left;
        }
        else {
            // Walks away from the wall it shot at, the way it now faces.
            ChangeDirection();
        }
        // Undoes what CheckForWalls disabled; stopUpdate is cleared last, which hands control back
        // to Update on its next frame.
        _character.UnFreeze();

        _stompable.performDashOnStomp = true;
        _stompable.enabled = true;
        _damageOnTouch.enabled = true;

        stopUpdate = false;
    }

    /// <summary>
    /// Lost-sight sequence started by CheckForTarget; in BOTTOM it keeps the boss frozen for 0.25 +
    /// 0.75 + 0.5 + 0.25 + 1 + 0.25 + 0.5 = 3.5 s.
    /// </summary>
    private IEnumerator<float> _teleport() {
        // Outside BOTTOM the boss unfreezes at once and the lost-sight timer starts again from
        // zero.
        if (_areaManager.currentArea == BossArenaAreaManager.BossArenaAreaIdentifier.BOTTOM) {
            _animator.SetBool("TeleportStart", true);

            //teleport to gong black box
            yield return Timing.WaitForSeconds(0.25f);
            _animator.SetBool("TeleportStart", false);

            if(teleportSfx != null) SoundManager.Instance.InstantiateAudioSource(teleportSfx, teleportSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
            transform.position = gongTeleportPosition.transform.position;
            _character.Face(gongTeleportPosition.facingDirection);
            _animator.SetBool("TeleportEnd", true);
            
            yield return Timing.WaitForSeconds(0.75f);
            _animator.SetBool("TeleportEnd", false);

            _character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);

            yield return Timing.WaitForSeconds(0.5f);
            // hit gong
            _animator.SetBool("GongHitting", true);
            yield return Timing.WaitForSeconds(0.25f);
            aleaGong.startGongHitting();
            yield return Timing.WaitForSeconds(1f);

            _animator.SetBool("GongHitting", false);

            // teleport to bottom teleportposition

            TeleportPosition newBottomPosition = getBottomLevelTeleportPosition();

            _animator.SetBool("TeleportStart", true);
            yield return Timing.WaitForSeconds(0.25f);
            _animator.SetBool("TeleportStart", false);

            if (teleportSfx != null) SoundManager.Instance.InstantiateAudioSource(teleportSfx, teleportSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
            transform.position = newBottomPosition.transform.position;
            _character.Face(newBottomPosition.facingDirection);
            _animator.SetBool("TeleportEnd", true);

            yield return Timing.WaitForSeconds(0.5f);
            _animator.SetBool("TeleportEnd", false);

            _direction = newBottomPosition.facingDirection == Character.FacingDirections.Right ? Vector2.right : Vector2.left;
        }
        _character.UnFreeze();

        _stompable.performDashOnStomp = true;
        _stompable.enabled = true;
        _damageOnTouch.enabled = true;

        stopUpdate = false;
    }

    /// <summary>
    /// Returns entry 1 when the player is within 3 units of entry 0, otherwise entry 0. Example: a
    /// player 2 units from entry 0 gets entry 1, and one 5 units away gets entry 0. Entry 0 must
    /// always exist; entry 1 is read only in the near case.
    /// </summary>
    private TeleportPosition getBottomLevelTeleportPosition() {
        var playerPosition = _player.transform.position;
        if (Vector3.Distance(playerPosition, bottomLevelTeleportPosition[0].transform.position) < 3f) {
            return bottomLevelTeleportPosition[1];
        }
        else {
            return bottomLevelTeleportPosition[0];
        }

    }

    /// <summary>
    /// Keeps the burning animation and the damage collider in step, so the fire hurts only while it
    /// is shown.
    /// </summary>
    private void setRedFireActive(bool state) {
        redFireAnimator.SetBool("Burning", state);
        redFireDamageCollider.enabled = state;
    }
}
