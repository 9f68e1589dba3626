using UnityEngine;
using MoreMountains.CorgiEngine;

/// <summary>
/// A spot a boss can teleport to: its id orders the spots, and the boss faces facingDirection on
/// arrival.
/// </summary>
public class TeleportPosition : MonoBehaviour
{
    public int id;
    public Character.FacingDirections facingDirection;
}
