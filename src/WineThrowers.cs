/*
 * Animates a group of thrower objects. Start caches each one's CharacterHandleWeapon and Animator
 * in arrays indexed like throwers. startThrowing then makes a random member cheer every
 * cheerInterval seconds until stopThrowing cancels it. Each cheer runs as an MEC coroutine that
 * holds the cheer flag for 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.CorgiEngine;
using MEC;
using Random = UnityEngine.Random;

public class WineThrowers : MonoBehaviour {

    public GameObject[] throwers;
    public int throwInterval = 8;
    public int cheerInterval = 3;
    protected CharacterHandleWeapon[] characterHandleWeapons;
    protected Animator[] animators;

    private void Start() {
        characterHandleWeapons = new CharacterHandleWeapon[throwers.Length];
        animators = new Animator[throwers.Length];
        for(int i = 0; i < throwers.Length; i++) {
            characterHandleWeapons[i] = throwers[i].GetComponent<CharacterHandleWeapon>();
            animators[i] = throwers[i].GetComponent<Animator>();
        }
    }  
    
    public void startThrowing() {
        // The length check keeps doCheer from drawing index 0 of empty arrays.
        if(throwers.Length > 0) {
            // Cancelling first makes repeated calls restart the schedule instead of stacking extra
            // cheers.
            CancelInvoke();            
            InvokeRepeating("cheer", 1f, cheerInterval);
        }
    }

    public void stopThrowing() {
        // CancelInvoke leaves MEC coroutines running, so a cheer already under way still clears
        // its flag 1.5 seconds later.
        CancelInvoke();
    }

    void throwWine() {
        int randomThowerIndex = Random.Range(0, throwers.Length);
        characterHandleWeapons[randomThowerIndex].ShootStart();
        characterHandleWeapons[randomThowerIndex].ShootStop();
    }

    void cheer() {
        Timing.RunCoroutine(doCheer());
    }

    IEnumerator<float> doCheer() {  
        // The int overload excludes its upper bound, so any thrower can be drawn, including the
        // same one twice in a row.
        int randomCheerIndex = Random.Range(0, throwers.Length);  
        animators[randomCheerIndex].SetBool("cheer", true);
        yield return Timing.WaitForSeconds(1.5f);
        animators[randomCheerIndex].SetBool("cheer", false);
    }
    int randomIndexExcept(int minIndex, int maxIndex, int exceptIndex) {
        int result = Random.Range(minIndex, maxIndex + 1);
        if(result == exceptIndex) {
            if(result + 1 > maxIndex) {
                result--;
            }else {
                result++;
            }
        }
        return result;
    }
}
