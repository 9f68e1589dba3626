/*
 * A trigger zone that starts the portal exit of any Schatzluzi entering it and ignores other
 * colliders.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class Schatzluzi_Stopper : MonoBehaviour 
{

	public void OnTriggerEnter2D(Collider2D collider)
	{
		Schatzluzi schatzluzi = collider.GetComponent<Schatzluzi>();

		if (schatzluzi != null) {
			schatzluzi.stopAndStartPortal();
		}
	}
}
