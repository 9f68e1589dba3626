using MoreMountains.CorgiEngine;
using UnityEngine;

public class BossEnemy : MonoBehaviour
{
    protected Vector2 _initialPosition;
    protected Health _health;

    /// <summary>
    /// Reads Character into a local only, so no state is kept.
    /// </summary>
    void Awake()
    {
        var character = GetComponent<Character>();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
