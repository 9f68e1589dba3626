/*
 * Applies fourToThreeScale once when the main camera's aspect ratio is below 1.4, such as 4:3
 * (1.33).
 */
using UnityEngine;

public class AspectRatioScaleChanger : MonoBehaviour {
    public Vector3 fourToThreeScale;

	void Start () {
        Camera cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        if (cam.aspect < 1.4) {
            transform.localScale = fourToThreeScale;
        }
    }
}
