/*
 * Switches a set of boss objects on or off one second after being asked, spawning the optional
 * effect at each object's position and rotation just before it changes state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossEnvironment : MonoBehaviour
{
    public GameObject[] bossObjects;
    public GameObject effect;

    public bool deactiveAtBossfightEnd = true;
    
    public void setBossObjectsActive(bool state)
    {
        StartCoroutine(setState(state));
    }

    IEnumerator setState(bool state)
    {
        yield return new WaitForSeconds(1.0f);
        // A null or empty array makes the call do nothing once the wait ends.
        if (bossObjects != null && bossObjects.Length > 0)
        {
            foreach (var bossObject in bossObjects)
            {
                if (effect != null)
                {
                    GameObject newEffect = Instantiate(effect, bossObject.transform.position, bossObject.transform.rotation);
                }
                    
                bossObject.SetActive(state);
            }
        }
    }
}
