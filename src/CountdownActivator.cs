/*
 * Hides every countdown object, then shows each in turn for one second, with a short beep per step
 * and a long beep on the last.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.CorgiEngine;

public class CountdownActivator : MonoBehaviour {

	[SerializeField] public GameObject[] countdownObjects;
	[SerializeField] public GameObject shortBeepSfx;
	[SerializeField] public GameObject longBeepSfx;

	public void startCountdown()
	{
		//Deactivate all countdown objects
		foreach(GameObject obj in countdownObjects)
			obj.SetActive(false);

		StartCoroutine(countdown());

	}

	private IEnumerator countdown()
	{
		// With three objects, indices 0 and 1 beep short and index 2 beeps long.
		for(int i = 0; i < countdownObjects.Length; ++i)
		{
			countdownObjects[i].SetActive(true);
			//Play sound based on type of beep
			if(i == countdownObjects.Length - 1)
			{
				// A null sound prefab only skips the beep; the step is still shown.
				if(longBeepSfx != null)
					SoundManager.Instance.InstantiateAudioSource(longBeepSfx, longBeepSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
			}
			else
			{
				if(shortBeepSfx != null)
					SoundManager.Instance.InstantiateAudioSource(shortBeepSfx, shortBeepSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
			}
			

			
			// WaitForSeconds uses scaled time, so each step stays visible for one game second.
			yield return new WaitForSeconds(1);
			countdownObjects[i].SetActive(false);			
		}
	}

}
