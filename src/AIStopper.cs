/*
 * Turns around any AIWalk whose collider enters this object's 2D trigger by calling its
 * ChangeDirection.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class AIStopper : MonoBehaviour {
    public void OnTriggerEnter2D(Collider2D collider) {
        AIWalk walk = collider.GetComponent<AIWalk>();
        if(walk != null) {                  
            walk.ChangeDirection();
        }
    }
}
