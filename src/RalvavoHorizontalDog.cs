/*
 * One side spawner in the Ralvavo fight: while active, startProjectile runs an MEC sequence tagged
 * "ralvavo" that lights the dog up, howls, fires its RockProjectileSpawner and returns to rest.
 * RalvavoMechanic drives it through setActive, startProjectile and stopAllCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class RalvavoHorizontalDog : MonoBehaviour
{
    public Animator _dogAnimator;
    public GameObject lightObject;
    
    public RockProjectileSpawner projectileSpawner;

    protected bool isActive;
    /// <summary>
    /// Holds only the most recent sequence, which is the one stopAllCoroutines kills.
    /// </summary>
    protected CoroutineHandle sequenceHandle;

    public void startProjectile()
    {
        if (isActive)
        {
            sequenceHandle = Timing.RunCoroutine(doProjectileStuff(), "ralvavo");
        }
    }

    public void stopAllCoroutines()
    {
        if (lightObject != null)
        {
            lightObject.SetActive(false);
        }
        _dogAnimator.SetBool("Active", false);
        _dogAnimator.SetBool("Howl", false);
        // Only this dog's sequence; the boss kills every "ralvavo" coroutine itself.
        Timing.KillCoroutines(sequenceHandle);
    }

    private IEnumerator<float> doProjectileStuff()
    {
        if (isActive)
        {
            _dogAnimator.SetBool("Active", true);
            if (lightObject != null)
            {
                lightObject.SetActive(true);
            }
            // Timeline: howl at 2 s, rocks at 2.25 s, howl ends at 2.75 s, dog and light off at
            // 3.25 s.
            yield return Timing.WaitForSeconds(2.0f);
            
            _dogAnimator.SetBool("Howl", true);
            yield return Timing.WaitForSeconds(0.25f);
            
            // The spawner runs a Unity coroutine of its own, so killing this sequence later does
            // not stop rocks already started.
            projectileSpawner.startRockSpawning();
            yield return Timing.WaitForSeconds(0.5f);
            
            _dogAnimator.SetBool("Howl", false);
            yield return Timing.WaitForSeconds(0.5f);

            _dogAnimator.SetBool("Active", false);
            if (lightObject != null)
            {
                lightObject.SetActive(false);
            }
        }
    }

    public void setActive(bool state)
    {
        isActive = state;
    }
}
