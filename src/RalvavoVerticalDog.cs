/*
 * Arms a dog hazard that howls and switches on a damage collider once the player has stayed inside
 * its trigger for activateAfterSeconds without leaving. The trigger callbacks share counter and
 * waitForCoroutine: entering or exiting resets the timer, and staying adds time. A running
 * sequence blocks counting until it finishes. setActive gates all of this, and stopAllCoroutines
 * lets other code cut a sequence short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class RalvavoVerticalDog : MonoBehaviour {

	public Animator _dogAnimator;
	public GameObject lightObject;
	public GameObject damageColliderObject;
	public GameObject sfx;

	public float loopSeconds = 2f;
	public float activateAfterSeconds = 4f;
	protected float counter;
	protected bool waitForCoroutine;
	protected CoroutineHandle sequenceHandle;

	protected bool isActive;

	private void OnTriggerEnter2D(Collider2D collision) {
		if (isActive && collision.CompareTag("Player")) {
			counter = 0f;
		}
	}

	private void OnTriggerExit2D(Collider2D collision) {
		if (isActive && collision.CompareTag("Player")) {
			counter = 0f;
		}
	}

	private void OnTriggerStay2D(Collider2D collision) {
		if (isActive && collision.CompareTag("Player") && waitForCoroutine == false) {
			// Counting pauses while a sequence runs, so only an unbroken stay of the full delay, 4
			// seconds by default, starts one.
			counter += Time.deltaTime;
			if (counter >= activateAfterSeconds) {
				waitForCoroutine = true;
				counter = 0f;
				// The handle lets stopAllCoroutines kill this dog's sequence alone; the "ralvavo" tag
				// lets the boss kill them all.
				sequenceHandle = Timing.RunCoroutine(_activateDamageCollider(), "ralvavo");
			}
		}
	}

	/// <summary>
	/// With loopSeconds at 2, the sequence lasts 5.25 seconds: 2 seconds of warning, 0.25 seconds
	/// before the damage collider turns on, 2 seconds of damage and 1 second winding down. isActive
	/// is checked only when it starts.
	/// </summary>
	IEnumerator<float> _activateDamageCollider() {
		if (isActive) {
			_dogAnimator.SetBool("Active", true);
			lightObject.SetActive(true);
			yield return Timing.WaitForSeconds(2f);
			_dogAnimator.SetBool("Howl", true);
			yield return Timing.WaitForSeconds(0.25f);
			if (sfx != null) {
				// The sound plays 0.35 seconds into the damage window.
				Timing.RunCoroutine(_playSoundAfterSeconds());
			}
			damageColliderObject.SetActive(true);
			yield return Timing.WaitForSeconds(loopSeconds);
			damageColliderObject.SetActive(false);
			yield return Timing.WaitForSeconds(0.5f);
			_dogAnimator.SetBool("Howl", false);
			yield return Timing.WaitForSeconds(0.5f);
			_dogAnimator.SetBool("Active", false);
			lightObject.SetActive(false);
			// Clearing the flag and the counter lets a player still inside start counting again
			// from zero.
			waitForCoroutine = false;
			counter = 0f;
		}
	}

	/// <summary>
	/// Kills this dog's sequence and clears its busy flag, so a new sequence can start later.
	/// </summary>
	public void stopAllCoroutines() {
		lightObject.SetActive(false);
		damageColliderObject.SetActive(false);
		_dogAnimator.SetBool("Active", false);
		_dogAnimator.SetBool("Howl", false);
		Timing.KillCoroutines(sequenceHandle);
		waitForCoroutine = false;
	}

	public void setActive(bool state) {
		isActive = state;
	}

	IEnumerator<float> _playSoundAfterSeconds() {
		yield return Timing.WaitForSeconds(0.35f);
		SoundManager.Instance.InstantiateAudioSource(sfx, sfx.GetComponent<AudioSource>().clip.length , transform.position, transform.rotation);
	}
}
