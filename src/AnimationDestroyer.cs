using UnityEngine;

public class AnimationDestroyer : MonoBehaviour
{
    public float aliveTime;
    // Start is called before the first frame update
    void Start()
    {
        // Destroys the whole GameObject aliveTime seconds after Start. With 0 it is removed at the
        // end of this frame.
        Destroy(gameObject, aliveTime);
    }
}
