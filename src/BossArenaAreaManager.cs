/*
 * Stores the arena area the player last entered; BossArenaArea triggers write it and PeggyMechanic
 * reads it to pick teleport targets.
 */
using UnityEngine;

public class BossArenaAreaManager : MonoBehaviour
{
    [HideInInspector] public BossArenaAreaIdentifier currentArea;

    public enum BossArenaAreaIdentifier
    {
        TOP,
        BOTTOM,
        TOPLEFT,
        TOPRIGHT,
        BOTTOMLEFT,
        BOTTOMRIGHT
    }

    public void setCurrentArea(BossArenaAreaIdentifier area)
    {
        currentArea = area;
    }
}
