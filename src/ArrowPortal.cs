/*
 * Runs a timed arrow-trap sequence: startArrows launches a coroutine that plays the portal and
 * then the shooting animations and sounds, and enables the damage collider for a fixed window.
 */
using UnityEngine;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;

public class ArrowPortal: MonoBehaviour
{
    public GameObject damageCollider;
    public GameObject portalSfx;
    public GameObject shootSfx;

    protected Animator _animator;

    private void Start()
    {
        _animator = GetComponent<Animator>();
    }

    public void startArrows()
    {
        // The coroutine is tagged "arrowPortal", and each call starts another sequence, so calls
        // made while one is running overlap.
        MEC.Timing.RunCoroutine(_spawnArrows(), "arrowPortal");
    }

    private IEnumerator<float> _spawnArrows()
    {
        if (portalSfx != null)
        {
            SoundManager.Instance.InstantiateAudioSource(portalSfx, portalSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
        }
        _animator.SetBool("isActive", true);
        yield return MEC.Timing.WaitForSeconds(0.75f);
        _animator.SetBool("isActive", false);
        _animator.SetBool("isShootingArrows", true);
        if (shootSfx != null)
        {
            SoundManager.Instance.InstantiateAudioSource(shootSfx, shootSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
        }
        // The collider turns on 1.25 s after the start (0.75 + 0.5) and stays on for 1.5 s, so
        // damage lags the shooting animation.
        yield return MEC.Timing.WaitForSeconds(0.5f);
        damageCollider.SetActive(true);
        yield return MEC.Timing.WaitForSeconds(1.5f);
        damageCollider.SetActive(false);
        _animator.SetBool("isShootingArrows", false);
    }


}
