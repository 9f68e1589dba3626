/*
 * Component with an empty Start; it changes nothing at runtime.
 */
using UnityEngine;

public class AspectRatioPositionChanger : MonoBehaviour {

	void Start () {
		
	}
}
