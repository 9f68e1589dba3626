/*
 * When this object's renderer becomes visible to a camera, waits 0.1 s, then either deactivates
 * every listed object or activates them, skipping null entries.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class ObjectActivator : MonoBehaviour
{
    public bool deactivateInstead;
    public GameObject[] objectsToActivate;

    void OnBecameVisible()
    {
        // Invoke finds the method by name, so renaming activateObjects stops it from running
        // without any compile error.
        Invoke("activateObjects", 0.1f);
    }

    private void activateObjects()
    {
        foreach (GameObject gameObject in objectsToActivate)
        {
            if (gameObject != null)
            {
                if (deactivateInstead == true)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Health health = gameObject.GetComponent<Health>();
                    if (health != null)
                    {
                        // Objects carrying Health are only switched on while firstTimeActivated is
                        // false; objects without Health are always switched on.
                        if (health.firstTimeActivated == false)
                        {
                            gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        gameObject.SetActive(true);
                    }
                }
            }
        }
    }
}
