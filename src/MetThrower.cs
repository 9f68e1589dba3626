/*
 * Drives a timed throw attack. startThrowing runs a coroutine that steps the animator through the
 * Start, Loop and End flags. The damage collider is on only during Loop, from 0.5 to 2.5 seconds,
 * and all flags are off again at 4.5 seconds. instantlyStop cancels the sequence at any point and
 * forces that same idle end state.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;

public class MetThrower : MonoBehaviour
{
    public GameObject DamageCollider;
    public GameObject throwSfx;
    private Animator _animator; 
    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void startThrowing()
    {
        StartCoroutine(throwMet());
    }

    IEnumerator throwMet()
    {
        setState("Start");
        if (throwSfx != null)
        {
            SoundManager.Instance.InstantiateAudioSource(throwSfx, throwSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
        }
        
        yield return new WaitForSeconds(0.5f);
        DamageCollider.SetActive(true);

        setState("Loop");
        yield return new WaitForSeconds(2f);
        
        DamageCollider.SetActive(false);
        setState("End");
        yield return new WaitForSeconds(2f);
        
        setState("default");
    }
    
    /// <summary>
    /// Keeps the three animator flags mutually exclusive; any unmatched string, including
    /// "default", clears all three.
    /// </summary>
    private void setState(string state)
    {
        switch (state)
        {
            case "Start": 
                _animator.SetBool("Start", true);
                _animator.SetBool("Loop", false);
                _animator.SetBool("End", false);
                break;
                
            case "Loop":
                _animator.SetBool("Start", false);
                _animator.SetBool("Loop", true);
                _animator.SetBool("End", false);
                break;
            
            case "End":
                _animator.SetBool("Start", false);
                _animator.SetBool("Loop", false);
                _animator.SetBool("End", true);
                break;
            default:
                _animator.SetBool("Start", false);
                _animator.SetBool("Loop", false);
                _animator.SetBool("End", false);
                break;
        }
    }

    public void instantlyStop()
    {
        // Stopping the coroutine during Loop would leave the collider active, so it is disabled
        // explicitly afterwards.
        StopAllCoroutines();
        DamageCollider.SetActive(false);
        setState("default");
    }
}
