/*
 * Controls the Ralvavo boss: Awake gathers the vertical and horizontal dog spawners by tag,
 * OnEnable activates them and starts a repeating timer that alternates which horizontal dog fires,
 * and startStomping freezes the boss for a shout and stomp before it walks and dashes again. Stomp
 * sequences run as MEC coroutines tagged "ralvavo", and OnDisable shuts the dogs, sounds,
 * coroutines and timer down together.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using MEC;

public class RalvavoMechanic : MonoBehaviour
{
    public GameObject ralvavoAngrySfx;
    public GameObject ralvavoShoutSfx;
    
    protected RalvavoHorizontalDog[] horizontalDogs;
    protected RalvavoVerticalDog[] verticalDogs;

    protected Character _character;
    protected CharacterHorizontalMovement _characterHorizontalMovement;
    protected AIWalk _aiWalk;
    protected AIDashOnSight _aiDashOnSight;
    protected CharacterDash _characterDash;
    protected Stompable _stompable;
    protected Animator _animator;

    protected bool isStomping;
    /// <summary>
    /// Starts at 0, so the first horizontal volley comes from the dog at index 1.
    /// </summary>
    protected int lastHorizontalDogIndex;

    /// <summary>
    /// Looping angry sound during a stomp; Unity's overloaded null check treats it as null once
    /// destroyed, so each stomp can create a new one.
    /// </summary>
    protected AudioSource currentAngryLoop;

    void Awake()
    {
        _character = GetComponent<Character>();
        _characterHorizontalMovement = GetComponent<CharacterHorizontalMovement>();
        _aiWalk = GetComponent<AIWalk>();
        _aiDashOnSight = GetComponent<AIDashOnSight>();
        _characterDash = GetComponent<CharacterDash>();
        _stompable = GetComponentInChildren<Stompable>();
        _animator = GetComponent<Animator>();

        // The found objects are not sorted here, so which dog sits at which index follows whatever
        // order the tag search returns.
        GameObject[] objVertical = GameObject.FindGameObjectsWithTag("BossTopSpawner");
        verticalDogs = new RalvavoVerticalDog[objVertical.Length];
        for(int i = 0; i < objVertical.Length; i++)
        {
            verticalDogs[i] = objVertical[i].GetComponent<RalvavoVerticalDog>();
        }

        // The same tag is used for PeggyMechanic's cannons; here the RalvavoHorizontalDog
        // component is taken from each tagged object.
        GameObject[] objHorizontal = GameObject.FindGameObjectsWithTag("BossHorizontalSpawner");
        horizontalDogs = new RalvavoHorizontalDog[objHorizontal.Length];
        for (int i = 0; i < objHorizontal.Length; i++)
        {
            horizontalDogs[i] = objHorizontal[i].GetComponent<RalvavoHorizontalDog>();
        }
    }

    /// <summary>
    /// Runs after Awake and on every re-enable, so the dogs and the repeating fire that OnDisable
    /// stops start again.
    /// </summary>
    private void OnEnable()
    {
        foreach (var dog in horizontalDogs)
        {
            dog.setActive(true);
        }

        foreach (var dog in verticalDogs)
        {
            dog.setActive(true);
        }
        
        // Looked up by method name: first call at 8 s after enabling, then every 8 s, until
        // CancelInvoke in OnDisable.
        InvokeRepeating("startHorizontalProjectiles", 8f, 8f);
    }

    private void startHorizontalProjectiles()
    {
        // Alternates between indices 1 and 0 on each call, so at least two horizontal dogs are
        // needed.
        var index = lastHorizontalDogIndex == 0 ? 1 : 0;
        lastHorizontalDogIndex = index;
        
        horizontalDogs[index].startProjectile();
    }

    public void startStomping()
    {
        Timing.RunCoroutine(_doStomp(), "ralvavo");
        
    }

    private IEnumerator<float> _doStomp()
    {
        // Walking AI is disabled and the character frozen so the boss stays in place for the 1 s
        // shout and 2 s stomp.
        _aiWalk.enabled = false;
        _character.Freeze();
        _animator.SetBool("Angry", true);
        
        if (ralvavoShoutSfx != null)
        {
            SoundManager.Instance.InstantiateAudioSource(ralvavoShoutSfx,
                ralvavoShoutSfx.GetComponent<AudioSource>().clip.length, 
                this.transform.position, 
                transform.rotation);
        }

        yield return Timing.WaitForSeconds(1.0f);
        
        _animator.SetBool("Angry", false);

        // The loop is only created when no live loop exists, so it is not duplicated.
        if (ralvavoAngrySfx != null && currentAngryLoop == null)
        {
            currentAngryLoop = SoundManager.Instance.InstantiateAudioSource(ralvavoAngrySfx, -1,
                this.transform.position,
                transform.rotation);
        }
        
        _animator.SetBool("Stomping", true);

        yield return Timing.WaitForSeconds(2.0f);

        if (currentAngryLoop != null)
        {
            Destroy(currentAngryLoop.gameObject);
        }
        
        _animator.SetBool("Stomping", false);
        // Unfreezing and re-enabling the walk happen before the dash, which is started at once
        // when the stomp ends.
        _character.UnFreeze();
        _aiWalk.enabled = true;
        _characterDash.StartDashInstantly();
    }

    /// <summary>
    /// Order matters: dogs are stopped and set inactive so queued startProjectile calls do nothing.
    /// Then the loop is destroyed, every "ralvavo" coroutine is killed and the repeating invoke is
    /// cancelled.
    /// </summary>
    private void OnDisable()
    {
        foreach (var horizontalDog in horizontalDogs)
        {
            horizontalDog.stopAllCoroutines();
            horizontalDog.setActive(false);
        }

        foreach (var verticalDog in verticalDogs)
        {
            verticalDog.stopAllCoroutines();
            verticalDog.setActive(false);
        }

        if (currentAngryLoop != null)
        {
            Destroy(currentAngryLoop.gameObject);
        }

        Timing.KillCoroutines("ralvavo");
        // CancelInvoke without arguments cancels every pending Invoke on this component, including
        // the repeating startHorizontalProjectiles.
        CancelInvoke();
    }
}
