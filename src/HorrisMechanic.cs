/*
 * Drives a boss's throw pattern on a 2.25-second timer: OnEnable schedules Throw, OnDisable
 * cancels it, and each tick may fire the coin, beer or wine weapon through CharacterHandleWeapon.
 * Throw keeps its state in throwCounter, coinCounter and outOfCoins, and hands every drink to
 * ThrowDrink, which alternates beer and wine. None of these counters is reset, so a disable and
 * re-enable resumes the pattern where it stopped.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(CharacterHandleWeapon))]
public class HorrisMechanic : MonoBehaviour
{
	public Weapon coinWeapon;
	public Weapon beerWeapon;
	public Weapon wineWeapon;

	// protected vars
	protected CorgiController _controller;
	protected Character _character;
	protected Health _health;
	protected CharacterHandleWeapon _characterHandleWeapon;
	protected Vector2 _direction;
	protected Vector2 _startPosition;
	protected Vector2 _initialDirection;
	protected Vector3 _initialScale;
	protected float _distanceToTarget;
	protected int coinCounter;
	protected int throwCounter;
	protected int drinkSwitch;
	protected bool outOfCoins;

	/// <summary>
	/// Grabs various components
	/// </summary>
	protected virtual void Awake()
	{
		_controller = GetComponent<CorgiController>();
		_character = GetComponent<Character>();
		_characterHandleWeapon = GetComponent<CharacterHandleWeapon>();
		_health = GetComponent<Health>();
		_startPosition = transform.position;
		_direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
		_initialDirection = _direction;
		_initialScale = transform.localScale;
	}

	/// <summary>
	/// Starts throwing repeatedly, again on every enable after OnDisable stopped it
	/// </summary>
	protected virtual void OnEnable()
	{
		InvokeRepeating("Throw", 2.25f, 2.25f);
	}

	private void Throw() {
		// While coins remain, each four-tick cycle goes coin, coin, coin, drink: throwCounter 0, 1
		// and 2 take this branch, and 3 takes the next one.
		if(outOfCoins == false && throwCounter <=2) { //throws 3 coins
			if(coinCounter < 30) {
				if(_characterHandleWeapon.CurrentWeapon != coinWeapon) {
					_characterHandleWeapon.ChangeWeapon(coinWeapon);
				}
				_characterHandleWeapon.ShootStart();
				_characterHandleWeapon.ShootStop();
				coinCounter++;
			}else if(outOfCoins == false) {
				outOfCoins = true;
				throwCounter = 0;			
			}
		}else if(outOfCoins == false && throwCounter == 3) { //throws drink after 3 coins
			ThrowDrink();
			// The coin counter is checked here, so after 10 full cycles the next tick switches
			// modes.
			throwCounter = -1; // the increment below starts the next three coins at 0
		}else if(outOfCoins == true && throwCounter == 2) { //throws drink after 2 coins
			ThrowDrink();
			throwCounter = 0;
		}

		throwCounter++;
	}

	/// <summary>
	/// Alternates beer and wine, starting with beer because drinkSwitch starts at 0; the weapon is
	/// only swapped when it is not already equipped.
	/// </summary>
	private void ThrowDrink() {
		if(drinkSwitch == 0) {//beer
			if(_characterHandleWeapon.CurrentWeapon != beerWeapon) {
				_characterHandleWeapon.ChangeWeapon(beerWeapon);
			}
			_characterHandleWeapon.ShootStart();
			_characterHandleWeapon.ShootStop();
			drinkSwitch = 1;
		}else { //wine
			if(_characterHandleWeapon.CurrentWeapon != wineWeapon) {
				_characterHandleWeapon.ChangeWeapon(wineWeapon);
			}
			_characterHandleWeapon.ShootStart();
			_characterHandleWeapon.ShootStop();
			drinkSwitch = 0;
		}
	}

	/// <summary>
	/// OnDisable, we stop the repeated throwing
	/// </summary>
	protected virtual void OnDisable()
	{
		CancelInvoke();
	}
}
