/*
 * Plays a gong hit. It runs a MEC coroutine tagged "gong" that raises the GongHit animator flag,
 * starts every assigned rock spawner, and clears the flag three seconds later, while an optional
 * sound plays.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AleaGong : MonoBehaviour
{
    public RockProjectileSpawner[] spawners;
    public GameObject gongSfx;

    private Animator _animator;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void startGongHitting()
    {
        Timing.RunCoroutine(_gongHitting(), "gong");

        if (gongSfx != null)
        {
            // The audio source lives for the clip's length, so gongSfx needs an AudioSource that
            // has a clip.
            SoundManager.Instance.InstantiateAudioSource(gongSfx, gongSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
        }
    }

    IEnumerator<float> _gongHitting()
    {
        _animator.SetBool("GongHit", true);

        foreach (RockProjectileSpawner spawner in spawners)
        {
            spawner.startRockSpawning();
        }

        yield return Timing.WaitForSeconds(3f);
        
        _animator.SetBool("GongHit", false);
    }
}
