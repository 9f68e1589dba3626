/*
 * Extends AIWalk for a boss that walks until it meets a stop trigger. Update moves it only while
 * stopUpdate is false. ChangeDirection, which AIStopper calls on trigger entry, turns each hit
 * into a camera shake, a MartinMechanic rock volley and a freeze. freezeBeforeDirectionChange
 * plays the crash sound and holds the character still for freezeDurationOnWallHit seconds. It then
 * reverses _direction and resumes Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

[RequireComponent(typeof(MartinMechanic))]
public class MartinAIWalk : AIWalk {
    
    public float freezeDurationOnWallHit;
    public GameObject wallCrashSfx;

    private MartinMechanic _martinMechanic;
    private bool stopUpdate;
    private CameraController _cameraController;

	void Start () {        
        _martinMechanic = GetComponent<MartinMechanic>();
        _character = GetComponent<Character>();
        // Needs an object tagged MainCamera that carries a CameraController, or this line throws.
        _cameraController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraController>();
	}
	
	protected override void Update () {
        if(stopUpdate == false) {
            CheckForTarget();
            CheckForWalls();
            _characterHorizontalMovement.SetHorizontalMove(_direction.x); 
        }        
	}        

    public override void ChangeDirection() {
        stopUpdate = true;
        _cameraController.Shake(new Vector3(0.1f,1.5f,1f));
        _martinMechanic.spawnRandomRocks();
        StartCoroutine(freezeBeforeDirectionChange());
    }

    IEnumerator freezeBeforeDirectionChange() {
        if(wallCrashSfx != null)
            SoundManager.Instance.InstantiateAudioSource(wallCrashSfx, wallCrashSfx.GetComponent<AudioSource>().clip.length ,transform.position, transform.rotation);
        _character.Freeze();
        yield return new WaitForSeconds(freezeDurationOnWallHit);
        _character.UnFreeze();
        // Negating flips the walk, for example (1, 0) to (-1, 0), and it happens only once the
        // freeze has ended.
        _direction = -_direction;
        stopUpdate = false;        
    }
}
