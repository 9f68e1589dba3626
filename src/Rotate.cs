/*
 * Spins the object about the Y axis at 100 degrees per second, starting from its angles at Start.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Rotate : MonoBehaviour
{
	private Vector3 angle;

	private void Start()
	{
		angle = transform.eulerAngles;
	}

	private void Update()
	{
		angle.y += Time.deltaTime * 100f;
		transform.eulerAngles = angle;
	}
}
