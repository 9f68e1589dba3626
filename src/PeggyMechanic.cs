/*
 * Runs the Peggy boss fight: after a 2 s opening delay, Update counts idle time and starts a
 * command at 1.5 s and a teleporting whirl at 3 s, then restarts the count. A command fires two
 * horizontal cannons, and after three commands a supercommand fires all of them with a damage
 * collider on. MMBossDamagedEvent interrupts this with an immediate whirl followed by a command.
 * Every sequence is an MEC coroutine tagged "peggy", and the four busy flags keep Update from
 * starting another while any is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using MEC;
using UnityEngine.Rendering;

public class PeggyMechanic : MonoBehaviour, MMEventListener<MMBossDamagedEvent>
{
    public GameObject superCommandDamageCollider;

    public GameObject teleportEffect;
    public Vector3 effectOffset;

    public GameObject commandSfx;
    public GameObject cannonSfx;
    public GameObject teleportStartSfx;
    public GameObject teleportEndSfx;

    private Animator _animator;
    /// <summary>
    /// Filled by tag in Awake and sorted by id; a normal command indexes entries 0 to 3, so at
    /// least four are needed.
    /// </summary>
    private Cannon[] horizontalCannons;
    private Cannon[] verticalCannons;
    private TeleportPosition[] teleportPositions;
    private BossArenaAreaManager _areaManager;

    /// <summary>
    /// Normal commands since the last supercommand; reaching supercommandAfter (3) turns the next
    /// command into a supercommand, which resets it to 0.
    /// </summary>
    private int commandCounter;
    private int supercommandAfter = 3;

    private bool isCommanding;
    private bool isSupercommanding;

    /// <summary>
    /// Index of the last teleport target, excluded from the next pick; starts at 0.
    /// </summary>
    private int lastTeleportPositionID;
    private bool isWhirling;
    private bool isBossFightStart = true;

    /// <summary>
    /// Idle seconds in the current cycle; it only advances while no busy flag is set, so time spent
    /// commanding or whirling does not count.
    /// </summary>
    private float timer;
    private const float timerTeleport = 3f;
    private const float timerCommand = 1.5f;

    /// <summary>
    /// Limits each timer cycle to one command; cleared when the cycle's whirl starts.
    /// </summary>
    private bool didCommand;

    /// <summary>
    /// Set for the whole damage-triggered sequence; it blocks Update's cycle and any further damage
    /// reaction.
    /// </summary>
    private bool doesInstantMechanic;

    /// <summary>
    /// Guards the opening delay so Update starts that coroutine only once.
    /// </summary>
    private bool delayIsRunning;

    private Character _character;
    private Stompable _stompable;
    private DamageOnTouch _damageOnTouch;
    private GameObject _playerReference;

    private float delayMechanics = 2f;

    void Awake()
    {
        _character = GetComponent<Character>();
        _animator = GetComponent<Animator>();
        _stompable = GetComponentInChildren<Stompable>();
        _damageOnTouch = GetComponent<DamageOnTouch>();
        // Awake requires an object tagged BossArenaAreaManager that carries the component;
        // otherwise this chained call throws.
        _areaManager = GameObject.FindGameObjectWithTag("BossArenaAreaManager")
            .GetComponent<BossArenaAreaManager>();
        _playerReference = GameObject.FindGameObjectWithTag("Player");

        commandCounter = 0;

        GameObject[] objHorizontal = GameObject.FindGameObjectsWithTag("BossHorizontalSpawner");
        horizontalCannons = new Cannon[objHorizontal.Length];
        for (int i = 0; i < objHorizontal.Length; i++)
        {
            horizontalCannons[i] = objHorizontal[i].GetComponent<Cannon>();
        }

        // After sorting, an array index is the rank of a position's id, and that index is what the
        // area mapping in _whirl and lastTeleportPositionID refer to.
        GameObject[] objTeleport = GameObject.FindGameObjectsWithTag("BossTeleportPosition");
        teleportPositions = new TeleportPosition[objTeleport.Length];
        for (int i = 0; i < objTeleport.Length; i++)
        {
            teleportPositions[i] = objTeleport[i].GetComponent<TeleportPosition>();
        }

        //Sort array to be sure everything is in the right positions
        Array.Sort<Cannon>(horizontalCannons,
            delegate(Cannon a, Cannon b) { return a.id.CompareTo(b.id); });
        Array.Sort<TeleportPosition>(teleportPositions,
            delegate(TeleportPosition a, TeleportPosition b) { return a.id.CompareTo(b.id); });
    }

    // Update is called once per frame
    void Update()
    {
        if (isBossFightStart)
        {
            if (!delayIsRunning)
            {
                Timing.RunCoroutine(_delayMechanicStart(), "peggy");
                delayIsRunning = true;
            }
        }
        else
        {
            // Example cycle: 1.5 idle seconds start a normal command, which blocks the count for 2
            // s; 1.5 more idle seconds reach 3 and start a whirl, which resets timer and
            // didCommand.
            if (!isCommanding && !isSupercommanding && !isWhirling && !doesInstantMechanic)
            {
                timer += Time.deltaTime;
                if (timer >= timerTeleport)
                {
                    Timing.RunCoroutine(_whirl(), "peggy");

                    timer = 0f;
                    didCommand = false;
                }
                else if (timer >= timerCommand && didCommand == false)
                {
                    Timing.RunCoroutine(_command(), "peggy");
                    didCommand = true;
                }
            }
        }
    }

    private void OnEnable()
    {
        this.MMEventStartListening<MMBossDamagedEvent>();
    }

    private void OnDisable()
    {
        this.MMEventStopListening<MMBossDamagedEvent>();
        Timing.KillCoroutines("peggy");
        // The killed coroutines can no longer clear their flags or turn stomping and touch damage
        // back on, so the boss starts over when it is enabled again.
        delayIsRunning = false;
        isCommanding = false;
        isSupercommanding = false;
        isWhirling = false;
        doesInstantMechanic = false;
        _stompable.enabled = true;
        _damageOnTouch.enabled = true;
    }

    private IEnumerator<float> _delayMechanicStart()
    {
        yield return Timing.WaitForSeconds(delayMechanics);
        isBossFightStart = false;
    }

    private IEnumerator<float> _command()
    {
        // Each sound prefab needs an AudioSource with a clip, whose length is passed as the
        // sound's duration.
        if (commandSfx != null)
        {
            SoundManager.Instance.InstantiateAudioSource(commandSfx,
                commandSfx.GetComponent<AudioSource>().clip.length,
                transform.position,
                transform.rotation);
        }
        // Trace: commandCounter goes 0, 1, 2, 3 over three normal commands, so the fourth call
        // takes this branch and resets it to 0.
        if (commandCounter >= supercommandAfter) //Supercommand
        {
            isSupercommanding = true;
            _animator.SetBool("supercommand", true);
            // The extra damage collider stays active for the 1.5 s wind-up and is switched off
            // right after the cannons fire.
            superCommandDamageCollider.SetActive(true);
            yield return Timing.WaitForSeconds(timerCommand);

            var random = UnityEngine.Random.value > 0.5f;
            if (cannonSfx != null)
            {
                SoundManager.Instance.InstantiateAudioSource(cannonSfx,
                    cannonSfx.GetComponent<AudioSource>().clip.length,
                    transform.position,
                    transform.rotation);
            }
            foreach (Cannon cannon in horizontalCannons)
            {
                cannon.shootCannon();
            }

            superCommandDamageCollider.SetActive(false);
            _animator.SetBool("supercommand", false);
            commandCounter = 0;
        }
        else //Command
        {
            isCommanding = true;
            _animator.SetBool("command", true);
            // timerCommand / 1.5 gives a 1 s wind-up for normal commands.
            yield return Timing.WaitForSeconds(timerCommand / 1.5f);

            var random = UnityEngine.Random.value > 0.5f;
            if (cannonSfx != null)
            {
                SoundManager.Instance.InstantiateAudioSource(cannonSfx,
                    cannonSfx.GetComponent<AudioSource>().clip.length,
                    transform.position,
                    transform.rotation);
            }

            // A coin flip fires either the cannons at indices 0 and 1 or those at 2 and 3 in id
            // order.
            if (random)
            {
                horizontalCannons[0].shootCannon();
                horizontalCannons[1].shootCannon();
            }
            else
            {
                horizontalCannons[2].shootCannon();
                horizontalCannons[3].shootCannon();
            }

            _animator.SetBool("command", false);
            commandCounter++;
        }

        // The 1 s recovery keeps the flags set, so Update waits before resuming the cycle.
        yield return Timing.WaitForSeconds(1f);

        isCommanding = false;
        isSupercommanding = false;
    }

    private IEnumerator<float> _whirl()
    {
        isWhirling = true;
        // Stomping and touch damage are off from the start of the whirl until the boss has landed
        // at the new position.
        _stompable.enabled = false;
        _damageOnTouch.enabled = false;

        _animator.SetBool("whirl", true);

        if (teleportStartSfx != null)
        {
            SoundManager.Instance.InstantiateAudioSource(teleportStartSfx,
                teleportStartSfx.GetComponent<AudioSource>().clip.length,
                transform.position,
                transform.rotation);
        }

        yield return Timing.WaitForSeconds(0.5f);

        int currentPlayerPosition = 0;
        // Each corner area maps to one teleport index that is excluded from the pick; TOP and
        // BOTTOM, including the initial TOP value, map to 0.
        switch (_areaManager.currentArea)
        {
            case BossArenaAreaManager.BossArenaAreaIdentifier.TOPLEFT:
                currentPlayerPosition = 3;
                break;
            case BossArenaAreaManager.BossArenaAreaIdentifier.TOPRIGHT:
                currentPlayerPosition = 2;
                break;
            case BossArenaAreaManager.BossArenaAreaIdentifier.BOTTOMLEFT:
                currentPlayerPosition = 1;
                break;
            case BossArenaAreaManager.BossArenaAreaIdentifier.BOTTOMRIGHT:
                currentPlayerPosition = 0;
                break;
            default:
                currentPlayerPosition = 0;
                break;
        }

        // Random.Range on ints excludes max, so with 5 positions this picks from IDs 0 to 4.
        int nextPositionID = this.GetRandomInteger(0, teleportPositions.Length,
            lastTeleportPositionID,
            currentPlayerPosition);
        // The boss is placed directly on the chosen position and turned to that position's facing
        // direction.
        transform.position = teleportPositions[nextPositionID].transform.position;
        _character.Face(teleportPositions[nextPositionID].facingDirection);

        if (teleportEffect != null)
        {
            GameObject newTeleportEffect = Instantiate(teleportEffect,
                transform.position + effectOffset,
                transform.rotation);
        }

        if (teleportEndSfx != null)
        {
            SoundManager.Instance.InstantiateAudioSource(teleportEndSfx,
                teleportEndSfx.GetComponent<AudioSource>().clip.length,
                transform.position,
                transform.rotation);
        }

        lastTeleportPositionID = nextPositionID;

        _animator.SetBool("whirl", false);
        _stompable.enabled = true;
        _damageOnTouch.enabled = true;

        // isWhirling stays set for 1 s after landing, which keeps Update waiting and makes damage
        // in that second ignored.
        yield return Timing.WaitForSeconds(1f);

        isWhirling = false;
    }

    /// <summary>
    /// Draws until the value differs from both exclusions, so the range must hold another value or
    /// the loop never ends; with five positions, last 2 and player 3, each draw succeeds with
    /// chance 3/5.
    /// </summary>
    private int GetRandomInteger(int min, int max, int lastPosition, int currentPlayerPosition)
    {
        int random = UnityEngine.Random.Range(min, max);
        while (random == lastPosition || random == currentPlayerPosition)
        {
            random = UnityEngine.Random.Range(min, max);
        }

        return random;
    }

    /// <summary>
    /// While idle or commanding, damage starts the instant sequence at once. While supercommanding,
    /// it starts after 2 s. While whirling or while an instant sequence runs, damage is ignored.
    /// </summary>
    public void OnMMEvent(MMBossDamagedEvent eventType)
    {
        if (doesInstantMechanic)
        {
            return;
        }
        if (isWhirling == false && isSupercommanding == false)
        {
            doesInstantMechanic = true;
            Timing.RunCoroutine(_doInstantMechanics(0f), "peggy");
        }
        
        else
        {
            if (isSupercommanding == true)
            {
                doesInstantMechanic = true;
                Timing.RunCoroutine(_doInstantMechanics(2f), "peggy");
            }
        }
    }

    private IEnumerator<float> _doInstantMechanics(float delay)
    {
        yield return Timing.WaitForSeconds(delay);

        // The whirl and then the command run one after another; each sets its own flags, while
        // doesInstantMechanic stays set across both.
        CoroutineHandle whirlHandle = Timing.RunCoroutine(_whirl(), "peggy");
        yield return Timing.WaitUntilDone(whirlHandle);

        CoroutineHandle commandHandle = Timing.RunCoroutine(_command(), "peggy");
        yield return Timing.WaitUntilDone(commandHandle);
        
        // With timer at 0 and didCommand true, the regular cycle's next step is a whirl after 3
        // idle seconds, not an immediate command.
        timer = 0f;
        didCommand = true;
        doesInstantMechanic = false;
    }
}
