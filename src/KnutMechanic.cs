/*
 * Runs a boss routine: each enable plays a laughing intro with shooting off, then calls Jump every
 * 3 seconds until OnDisable cancels it. Every Jump equips a random weapon from randomWeapons and
 * turns on reload in AIShootOnSight for a second. It then either jumps or, every sixth call,
 * laughs with shooting paused. Two counters keep the random choice between single and double jumps
 * from favouring one kind too long.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.CorgiEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(CharacterJump))]
public class KnutMechanic : MonoBehaviour
{
	public Weapon[] randomWeapons;

	// protected vars
	protected CorgiController _controller;
	protected Character _character;
	protected Animator _animator;
	protected Health _health;
	protected CharacterJump _characterJump;    
	protected CharacterHandleWeapon _characterHandleWeapon;
	protected AIShootOnSight _aiShootOnSight;
	protected Vector2 _direction;
	protected Vector2 _startPosition;
	protected Vector2 _initialDirection;
	protected Vector3 _initialScale;
	protected float _distanceToTarget;
	protected int lastRandomWeaponIndex;
	protected int counterSingleJump;
	protected int counterDoubleJump;
	protected int counterShouldNotJump;
	protected int actionsInARow;

	/// <summary>
	/// Grabs various components
	/// </summary>
	protected virtual void Awake()
	{
		_controller = GetComponent<CorgiController>();
		_character = GetComponent<Character>();
		_animator = GetComponent<Animator>();
		_characterJump = GetComponent<CharacterJump>();
		_characterHandleWeapon = GetComponent<CharacterHandleWeapon>();
		_aiShootOnSight = GetComponent<AIShootOnSight>();
        _health = GetComponent<Health>();
        _startPosition = transform.position;
		_direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
		_initialDirection = _direction;
		_initialScale = transform.localScale;
	}

	/// <summary>
	/// Starts the intro sequence, again on every enable after OnDisable stopped the jumping
	/// </summary>
	protected virtual void OnEnable()
	{
		StartCoroutine(delayOnStart());
	}

	private void Jump() {
		if(randomWeapons != null && randomWeapons.Length > 0) {
			// The int overload of Random.Range excludes its upper bound, so every index of
			// randomWeapons can be drawn.
			int random = Random.Range(0, randomWeapons.Length);
			_characterHandleWeapon.ChangeWeapon(randomWeapons[random]);
			lastRandomWeaponIndex = random;

			StartCoroutine(interruptShootingForWeaponChange());
		}

		// Calls one to five jump and raise actionsInARow to 5; the sixth call laughs for 3 seconds
		// instead and resets it, giving an 18-second cycle.
		if(actionsInARow == 5) {
			StartCoroutine(interruptShootingForWhahaha());
			actionsInARow = 0;
		}else {		

			if(actionsInARow <= 4) {
				float random = Random.value;
				// A kind's counter reaching 2 forces the other kind and clears it, but counters
				// are only cleared here, so they count totals, not runs: single, double, single
				// sets counterSingleJump to 2, and the next call is a forced double.
				if(counterSingleJump == 2) {
					random = 1;
					counterSingleJump = 0;
				}else if(counterDoubleJump == 2) {
					random = 0;
					counterDoubleJump = 0;
				}

				if(random <= 0.5) {
					//single jump
					_characterJump.JumpStart();
					counterSingleJump++;
				}else {
					//double jump
					StartCoroutine(doubleJump());
				counterDoubleJump++;
				}
				actionsInARow++;		
			}
		}
	}

	/// <summary>
	/// Presses jump twice, 0.25 seconds apart; whether the second press lifts the character again
	/// depends on CharacterJump.
	/// </summary>
	IEnumerator doubleJump() {
		_characterJump.JumpStart();
		yield return new WaitForSeconds(0.25f);
		_characterJump.JumpStart();
	}

	IEnumerator interruptShootingForWhahaha() {
		_aiShootOnSight.disableShooting();
		_animator.SetBool("Whahaha", true);
		yield return new WaitForSeconds(3f);
		_animator.SetBool("Whahaha", false);
		_aiShootOnSight.enableShooting();
	}

	/// <summary>
	/// Turns reload on in AIShootOnSight for 1 second after each weapon swap.
	/// </summary>
	IEnumerator interruptShootingForWeaponChange() {
		_aiShootOnSight.enableReload();
		yield return new WaitForSeconds(1f);
		_aiShootOnSight.disableReload();
	}

	/// <summary>
	/// The intro lasts 4 seconds, and the first Jump follows 3 seconds later, 7 seconds after
	/// enable.
	/// </summary>
	IEnumerator delayOnStart() {
		_aiShootOnSight.disableShooting();
		_animator.SetBool("Whahaha", true);
		yield return new WaitForSeconds(3f);
		_animator.SetBool("Whahaha", false);
		yield return new WaitForSeconds(1f);
		_aiShootOnSight.enableShooting();
		InvokeRepeating("Jump", 3, 3);	
	}

	/// <summary>
	/// OnDisable, we stop the repeated jumping
	/// </summary>
	protected virtual void OnDisable()
	{
		CancelInvoke();
	}
}
