/*
 * Plays a rock spawn effect around a CustomManualProjectileSpawner: startRockSpawning shows the
 * sprite and animator, steps through the Start, Loop and End triggers with the configured waits,
 * fires one projectile on End, and hides itself again. Without an Animator it fires and hides at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;

public class RockProjectileSpawner : MonoBehaviour
{
    public float startDuration;
    public float loopDuration;
    public float endDuration;

    public CustomManualProjectileSpawner rockSpawner;

    public GameObject destroySfx;

    protected Animator _animator;
    protected SpriteRenderer _spriteRenderer;
    
    // Start is called before the first frame update
    void Start()
    {
        _animator = GetComponent<Animator>();
        _spriteRenderer = GetComponent<SpriteRenderer>();

        // Hidden until the first startRockSpawning call.
        setVisualsEnabled(false);
    }

    public void startRockSpawning()
    {
        StartCoroutine(rockSpawning());
    }

    protected IEnumerator rockSpawning()
    {
        setVisualsEnabled(true);
        PathedProjectile projectile;
        
        if (_animator != null)
        {
            _animator.SetTrigger("Start");

            yield return new WaitForSeconds(startDuration);

            _animator.SetTrigger("Loop");

            yield return new WaitForSeconds(loopDuration);

            _animator.SetTrigger("End");
            // Example: startDuration 0.5 and loopDuration 1 fire the projectile 1.5 s after the
            // call; it hides endDuration seconds later.
            projectile = rockSpawner.startProjectile();

            yield return new WaitForSeconds(endDuration);
            
            setVisualsEnabled(false);
        }
        else
        {
            projectile = rockSpawner.startProjectile();
            setVisualsEnabled(false);
        }

        if (destroySfx != null)
        {
            // In the animated path this runs after the endDuration wait, so the sound is attached
            // after the projectile is already out.
            projectile.setDestroySfx(destroySfx);
        }
    }

    public void setVisualsEnabled(bool state)
    {
        if (_animator != null)
        {
            _animator.enabled = state;
        }

        if (_spriteRenderer != null)
        {
            _spriteRenderer.enabled = state;
        }
    }

    /// <summary>
    /// Stops the Unity coroutine only; visibility stays as it was.
    /// </summary>
    public void instantlyStop()
    {
        StopAllCoroutines();
    }
}
