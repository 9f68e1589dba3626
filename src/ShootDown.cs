/*
 * Makes a character fire a weapon on a fixed timer, but only while it is near the main camera.
 * Each tick picks a random weapon from the pool, if the pool has any, and then presses and
 * releases the shoot input. The repeating timer starts in OnEnable and is cancelled in OnDisable.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

[RequireComponent(typeof(CharacterHandleWeapon))]
public class ShootDown : MonoBehaviour 
{
    protected CorgiController _controller;
	protected Character _character;
	protected Health _health;
	protected CharacterHandleWeapon _characterHandleWeapon;
    protected Vector2 _direction;
    protected Vector2 _startPosition;
    protected Vector2 _initialDirection;
    protected Vector3 _initialScale;
	protected float _distanceToTarget;

	public Weapon[] WeaponPool;
		
	public float throwInterval;
	public float minimumDistanceToCamera = 100f;

	protected GameObject mainCamera;

	protected int drinkSwitch;

	protected virtual void Awake()
	{
		_controller = GetComponent<CorgiController>();
		_character = GetComponent<Character>();
		_characterHandleWeapon = GetComponent<CharacterHandleWeapon>();
        // The camera is looked up by tag only once. If none is found, Throw never fires for this
        // object.
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		_startPosition = transform.position;
		_direction = (_character.IsFacingRight) ? Vector2.right : Vector2.left;
		_initialDirection = _direction;
		_initialScale = transform.localScale;
	}

	protected virtual void OnEnable()
	{
		// The first throw comes after throwInterval seconds and then repeats every throwInterval.
		// The value is read only here, so later changes apply from the next enable.
		InvokeRepeating ("Throw", throwInterval, throwInterval);
	}

	private void Throw() {
		if (mainCamera != null) {
			// The casts to Vector2 drop z, so only the on-screen distance counts against
			// minimumDistanceToCamera.
			float distance = Vector2.Distance ((Vector2)transform.position, (Vector2)mainCamera.transform.position);
			if (distance < minimumDistanceToCamera) {
				if (WeaponPool.Length > 0) {
						// The integer Random.Range excludes its upper bound, so three weapons give
						// index 0, 1 or 2.
						int switcher = Random.Range (0, WeaponPool.Length);
						_characterHandleWeapon.ChangeWeapon (WeaponPool [switcher]);
				}
					
				// Starting and stopping in the same call gives a single trigger press per tick
				// rather than held fire.
				_characterHandleWeapon.ShootStart ();
				_characterHandleWeapon.ShootStop ();
			}
		}
	}

    protected virtual void OnDisable() {
        // OnEnable starts the repeat again.
        CancelInvoke(); 
    }
}
