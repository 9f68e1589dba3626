/*
 * Trigger zone that, when an object tagged Player enters, reports its configured area to the
 * BossArenaAreaManager found on it or a parent in Awake.
 */
using UnityEngine;

public class BossArenaArea : MonoBehaviour
{
    public BossArenaAreaManager.BossArenaAreaIdentifier setAreaOnEnter;
    private BossArenaAreaManager manager;

    void Awake()
    {
        manager = GetComponentInParent<BossArenaAreaManager>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            manager.setCurrentArea(setAreaOnEnter);
        }
    }
}
