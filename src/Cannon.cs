using UnityEngine;
using MoreMountains.CorgiEngine;

/// <summary>
/// A cannon the boss commands; its id orders the cannons, and each shot goes through its spawner.
/// </summary>
public class Cannon : MonoBehaviour
{
    public int id;
    public CustomManualProjectileSpawner projectileSpawner;

    public void shootCannon()
    {
        projectileSpawner.startProjectile();
    }
}
