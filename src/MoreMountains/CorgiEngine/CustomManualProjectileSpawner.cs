using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Launches a copy of its PathedProjectile from its own position towards Destination at Speed,
	/// each time startProjectile is called.
	/// </summary>
	public class CustomManualProjectileSpawner : MonoBehaviour
	{
		public Transform Destination;
		public PathedProjectile Projectile;
		public float Speed = 5f;

		/// <summary>
		/// The copy is activated before Initialize, which needs its Awake to have run.
		/// </summary>
		public PathedProjectile startProjectile()
		{
			PathedProjectile projectile = Instantiate(Projectile, transform.position, transform.rotation);
			projectile.gameObject.SetActive(true);
			projectile.Initialize(Destination, Speed);
			return projectile;
		}
	}
}
