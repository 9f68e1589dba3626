/*
 * Runs a boss's flag-raising cycle: after five seconds, and then every five seconds, a repeating
 * invoke starts a coroutine that plays a sound, animates a flag raise, waits 1.9 seconds and then
 * starts an attack. Raises alternate, and the first one is always left because the state starts as
 * NONE. A right raise fires one randomly chosen horizontal spawner, while a left raise makes every
 * top-spawner thrower start. Awake fills the launcher arrays once from tagged scene objects, and
 * disabling the component cancels any pending raise and halts every launcher.
 */
using System.Collections;
using UnityEngine;

public class HauptmannFlagMechanic : MonoBehaviour
{
    private enum FlagState
    {
        LEFT,
        RIGHT,
        NONE
    }

    public GameObject raiseFlagSfx;

    private Animator _animator;

    private RockProjectileSpawner[] catLaunchers;
    private MetThrower[] metLaunchers;

    /// <summary>
    /// Holds the previous raise. Any value other than LEFT, including the initial NONE, makes the
    /// next raise a left one.
    /// </summary>
    FlagState lastFlagState = FlagState.NONE;

    void Awake()
    {
        this._animator = GetComponent<Animator>();
        GameObject[] tempCatSpawners = GameObject.FindGameObjectsWithTag("BossHorizontalSpawner");
        catLaunchers = new RockProjectileSpawner[tempCatSpawners.Length];
        for (int i = 0; i < tempCatSpawners.Length; i++)
        {
            catLaunchers[i] = tempCatSpawners[i].GetComponent<RockProjectileSpawner>();
        }
        GameObject[] tempMetSpawners = GameObject.FindGameObjectsWithTag("BossTopSpawner");
        metLaunchers = new MetThrower[tempMetSpawners.Length];
        for (int i = 0; i < tempMetSpawners.Length; i++)
        {
            metLaunchers[i] = tempMetSpawners[i].GetComponent<MetThrower>();
        }
        // Unity keeps calling InvokeRepeating while the component is disabled, so switchFlag
        // checks isActiveAndEnabled before starting a raise.
        InvokeRepeating("switchFlag", 5.0f, 5.0f);
    }

    void OnDisable()
    {
        // Cancels a raise that is still waiting, so no attack fires after disabling. Launchers
        // that were already started are stopped one by one below.
        StopAllCoroutines();
        foreach (MetThrower metLauncher in metLaunchers)
        {
            metLauncher.instantlyStop();
        }
        foreach (RockProjectileSpawner catLauncher in catLaunchers)
        {
            catLauncher.instantlyStop();
        }
    }

    private void switchFlag()
    {
        if (this.isActiveAndEnabled)
        {
            StartCoroutine(switchingFlag());
        }
    }

    IEnumerator switchingFlag()
    {
        if (raiseFlagSfx != null)
        {
            MoreMountains.CorgiEngine.SoundManager.Instance.InstantiateAudioSource(raiseFlagSfx, raiseFlagSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
        }
        if (this.lastFlagState == FlagState.LEFT)
        {
            setAnimatorState("RaiseRightFlag");
            // The 1.9-second wait lets the raise animation play before the pose returns to Idle
            // and the attack begins.
            yield return new WaitForSeconds(1.9f);
            setAnimatorState("Idle");
            // The int overload of Range excludes the maximum, so any launcher found can fire.
            int catLauncherIndex = UnityEngine.Random.Range(0, catLaunchers.Length);
            catLaunchers[catLauncherIndex].startRockSpawning();
            this.lastFlagState = FlagState.RIGHT;
        }
        else
        {
            setAnimatorState("RaiseLeftFlag");
            yield return new WaitForSeconds(1.9f);
            setAnimatorState("Idle");
            foreach (MetThrower metLauncher in metLaunchers)
            {
                metLauncher.startThrowing();
            }
            this.lastFlagState = FlagState.LEFT;
        }
    }
    /// <summary>
    /// Sets exactly one of the three animator bools to true and clears the other two, so the
    /// animator never sees two poses at once. An unrecognised name changes nothing.
    /// </summary>
    protected void setAnimatorState(string state)
    {
        switch (state)
        {
            case "Idle":
                this._animator.SetBool("Idle", true);
                this._animator.SetBool("RaiseLeftFlag", false);
                this._animator.SetBool("RaiseRightFlag", false);
                break;
            case "RaiseLeftFlag":
                this._animator.SetBool("Idle", false);
                this._animator.SetBool("RaiseLeftFlag", true);
                this._animator.SetBool("RaiseRightFlag", false);
                break;
            case "RaiseRightFlag":
                this._animator.SetBool("Idle", false);
                this._animator.SetBool("RaiseLeftFlag", false);
                this._animator.SetBool("RaiseRightFlag", true);
                break;
            default:
                break;
        }
    }
}
