/*
 * Tracks a drunkenness meter for a Corgi Engine character and turns its level into condition
 * states, movement speed, sound and UI. Gains arrive through GetDrunkeness, which clamps to the
 * maximum and switches between the Normal and Drunk conditions, and reaching the maximum shows the
 * drunk button. Pressing that button starts the super-drunk phase: invulnerability, faster
 * movement and looping music while a coroutine drains the meter, then, once grounded, marks the
 * character ready to puke. stopSuperDrunkeness ends that phase after a two-second delay, restoring
 * speed, vulnerability and full health, while InstantlyStopDrunkeness cancels either coroutine and
 * resets everything at once.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
	[AddComponentMenu("Corgi Engine/Character/Abilities/Drunk")]
	public class Drunkeness : CharacterAbility
	{
		/// <summary>
		/// A float so the super-drunk drain can lower it by fractions each frame; gains never push
		/// it above MaximumDrunkeness.
		/// </summary>
		[ReadOnly]
		public float CurrentDrunkeness;
		
		/// <summary>
		/// True from the button press until the drain coroutine finishes; while set,
		/// interpreteDrunkeness changes nothing.
		/// </summary>
		[ReadOnly]
		public bool superDrunk = false;
		
		public int MaximumDrunkeness = 100;
		public int drunkenessLossCooldown = 2;
		public int drunkenessLossPerSecond = 1;

		[Header("Drunkeness")]
		[Information("Add this component to an object and it'll have health, will be able to get damaged and potentially die.", InformationAttribute.InformationType.Info, false)]
		public int InitialDrunkeness = 0;
		public bool drunkenessUnlimited = false;
		
		[Header("Drunkeness effects")]
		[Information("Here you can specify an effect and a sound FX to instantiate when the object gets damaged, and also how long the object should flicker when hit (only works for sprites).", InformationAttribute.InformationType.Info, false)]
		/// an effect that will be instantiated every time the character changes state
		public GameObject DrunkenessEffect;
		/// an sfx to play when the state switches
		public GameObject SwitchSfx;
		
		public GameObject PukeSfx;

		/// an sfx to play when button activates
		public GameObject ButtonActivationSfx;
		
		/// optional controllers
		public Animator drunkenessBubble;
		
		/// optional sound
		public AudioClip drunkenessClip;

		/// <summary>
		/// Set when the super-drunk drain ends and consumed by stopSuperDrunkeness, so that
		/// coroutine acts once per super-drunk phase.
		/// </summary>
		public bool pukeReady = false;
		
		protected Color _flickerColor = new Color32(255, 20, 20, 255);
		private float defaultMovementSpeed;
		private float drunkMovementSpeed;
		private float superDrunkMovementSpeed;

		[HideInInspector]
		public Coroutine runningStartDrunkenessCoroutine; // Store the running coroutine

		
		[HideInInspector]
		public Coroutine runningStopDrunkenessCoroutine; // Store the running coroutine
		
		protected Color _initialColor;
		protected Collider2D _collider2D;
		protected CharacterHorizontalMovement _movement;
		protected Health _characterHealth;
		protected AudioSource _source;
		
		
		/// <summary>
		/// On initialization, we grab our components and we initialize our drunkeness
		/// </summary>
		protected override void Initialization ()
		{
			base.Initialization();
			_character = this.gameObject.GetComponent<Character>();
			
			

			_controller = GetComponent<CorgiController> ();
			_collider2D = GetComponent<Collider2D> ();
			_movement = GetComponent<CharacterHorizontalMovement>();
			_characterHealth = GetComponent<Health>();
			// Speeds are fixed offsets from the speed found at setup, e.g. a base of 6 gives 6.2
			// when drunk and 6.5 when super drunk; later changes to MovementSpeed don't move them.
			defaultMovementSpeed = _movement.MovementSpeed;
			drunkMovementSpeed = _movement.MovementSpeed + 0.2f;
			superDrunkMovementSpeed = _movement.MovementSpeed + 0.5f;
			GUIManager.Instance.SetDrunkButton(false);
			CurrentDrunkeness = InitialDrunkeness;
			DrunkenessEnabled();
			UpdateDrunkenessBar();
			// A looping, non-spatial source of its own carries the super-drunk music and is handed
			// to SoundManager when the phase starts.
			_source = gameObject.AddComponent<AudioSource>();
			_source.playOnAwake = false;
			_source.spatialBlend = 0.0f; _source.rolloffMode = AudioRolloffMode.Logarithmic;
			_source.loop = true;
			_source.clip = drunkenessClip;

			
		}
		
		public override void ProcessAbility()
		{
			base.ProcessAbility();

		}
		/// <summary>
		/// Called at update, watches for input and acts based on it.
		/// </summary>
		protected override void HandleInput()
		{
			// Only the frame of the press triggers this; the button is hidden again at the end of
			// the block.
			if (_inputManager.DrunkButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
			{		


				superDrunk = true;
				// Invulnerability and the SuperDrunk condition stay on after the drain ends, until
				// stopSuperDrunkeness or InstantlyStopDrunkeness clears them.
				_characterHealth.SpecialAbilityInvulnerable = true;
				_character.ConditionState.ChangeState(CharacterStates.CharacterConditions.SuperDrunk);
				playAnimation();
				PlaySwitchSfx();
				runningStartDrunkenessCoroutine = StartCoroutine(startSuperDrunkeness());
				GUIManager.Instance.SetDrunkButton(false);
				
				
			}
		}

		protected virtual void PlayButtonActivationSfx()
		{
			if (ButtonActivationSfx!=null)
			{
				// we use a pooler here to avoid using Instantiate
				SoundManager.Instance.InstantiateAudioSource(ButtonActivationSfx,ButtonActivationSfx.GetComponent<AudioSource>().clip.length, transform.position,transform.rotation);
			}
		}

		protected override void OnEnable()
		{
			// Resets the meter each time the component is re-enabled, as Initialization also does
			// on setup.
			CurrentDrunkeness = InitialDrunkeness;
			DrunkenessEnabled ();
			UpdateDrunkenessBar();
		}

		public void interpreteDrunkenessOnlyForSpeed(){
			if (superDrunk == true){
				_movement.MovementSpeed = superDrunkMovementSpeed;
			}
			else if (CurrentDrunkeness > MaximumDrunkeness / 3 *2){
				_movement.MovementSpeed = drunkMovementSpeed;
			}
			else if (CurrentDrunkeness <= MaximumDrunkeness / 3 *2){
				_movement.MovementSpeed = defaultMovementSpeed;
			}

		}

		private void interpreteDrunkeness() {
			if (superDrunk == false)
			{
				// Exact equality works because GetDrunkeness clamps with Mathf.Min, which yields
				// MaximumDrunkeness itself once the sum reaches it; at the maximum the button is
				// shown and the condition is left as it was.
				if (CurrentDrunkeness == MaximumDrunkeness){
					GUIManager.Instance.SetDrunkButton(true);
					return;
				}
				if (CurrentDrunkeness > MaximumDrunkeness / 3 * 2
				)
				{	
					// Effect, sound and speed change only on a transition; further gains within
					// the same band just hide the button.
					if (_character.ConditionState.CurrentState != CharacterStates.CharacterConditions.Drunk){
						_character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Drunk);
						_movement.MovementSpeed = drunkMovementSpeed;
						playAnimation();
						PlaySwitchSfx();
					}
					else {
						GUIManager.Instance.SetDrunkButton(false);
					}
				}
				else
				{
					if (_character.ConditionState.CurrentState != CharacterStates.CharacterConditions.Normal){
						_character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
						_movement.MovementSpeed = defaultMovementSpeed;
						playAnimation();
						PlaySwitchSfx();
					}
					else {
						GUIManager.Instance.SetDrunkButton(false);
					}
					

				}
			}

		}
		
		
		private void playAnimation()
		{
			Instantiate(DrunkenessEffect, transform.position, transform.rotation);
		}
		
		/// <summary>
		/// Runs the super-drunk phase in two waits, first draining the meter and then waiting for a
		/// landing.
		/// </summary>
		protected virtual IEnumerator startSuperDrunkeness()
		{
			_movement.MovementSpeed = superDrunkMovementSpeed;
			
			// sets the sound to be drunk sound
			SoundManager.Instance.PlayDrunkenessMusic (_source);
			if(drunkenessBubble != null){
				drunkenessBubble.SetBool("isSuperDrunk", true);
			}
			// we start our countdown
			while (CurrentDrunkeness > 0f)
			{

				// Drains 20 units per second regardless of frame rate, so a full meter of 100
				// empties in about 5 seconds.
				CurrentDrunkeness -= Time.deltaTime*20;
				UpdateDrunkenessBar();
				
				yield return null;
			}

			// Ending waits until the controller reports grounded, so the character is never
			// flagged ready to puke mid-air.
			while (!_controller.State.IsGrounded)
			{
				yield return null;
			}
			
			//is no longer superdrunk
			superDrunk = false;
			CurrentDrunkeness = 0f;
			playAnimation();
			
			SoundManager.Instance.StopDrunkenessMusic();
			_character.pukeReady();
			// Movement speed is still the super-drunk value at this point; stopSuperDrunkeness
			// restores it.
			pukeReady = true;

			runningStartDrunkenessCoroutine = null;
			
			

		}

		public IEnumerator stopSuperDrunkeness(){
			// Does nothing unless the drain has finished; clearing pukeReady before the two-second
			// wait makes overlapping calls during the wait do nothing.
			if(pukeReady){
				playPukeSfx();
				pukeReady = false;
				yield return new WaitForSeconds(2);
				_character.pukeUnready();
				_movement.MovementSpeed = this.defaultMovementSpeed;    
				_characterHealth.SpecialAbilityInvulnerable = false;
				
				runningStopDrunkenessCoroutine = null;  
				
				// Health is refilled only after the wait, as the closing step of the phase.
				_characterHealth.ResetHealthToMaxHealth();
					
				
				
				// reset the played state for optional drunkeness controller
				
				if(drunkenessBubble != null){
					drunkenessBubble.SetBool("isSuperDrunk", false);
				}
			}
			




		}

		public void playPukeSfx(){
			if (PukeSfx!=null)
			{
				// we use a pooler here to avoid using Instantiate
				SoundManager.Instance.InstantiateAudioSource(PukeSfx,PukeSfx.GetComponent<AudioSource>().clip.length, transform.position,transform.rotation);
			}
		}
		
		
		/// <summary>
		/// Called when the object gains some drunkeness
		/// </summary>
		/// <param name="drunkeness">the amount of drunkeness gained</param>
		/// <param name="instigator">the thing that caused the drunkeness</param>
		public virtual void GetDrunkeness(int drunkeness, GameObject instigator)
		{		
			// Clamped only at the top: e.g. 90 plus 20 gives 100; a negative amount lowers the
			// value with no floor at 0.
			CurrentDrunkeness = Mathf.Min(CurrentDrunkeness + drunkeness, MaximumDrunkeness);
			// Evaluated on every gain, including during the super-drunk phase, where it has no
			// effect.
			interpreteDrunkeness();
			UpdateDrunkenessBar();
		}


		public virtual void PlayPukeSfxOnce()
		{

		}

		/// <summary>
		/// Uses the prefab's AudioSource clip length as the pooled source's lifetime, so the prefab
		/// needs an AudioSource with a clip.
		/// </summary>
		protected virtual void PlaySwitchSfx()
		{
			if (SwitchSfx!=null)
			{
				SoundManager.Instance.InstantiateAudioSource(SwitchSfx, SwitchSfx.GetComponent<AudioSource>().clip.length, transform.position,transform.rotation);
			}
		}

		
		
		
		/// <summary>
		/// Instantly resets the current drunkeness
		/// </summary>
		public virtual void InstantlyStopDrunkeness()
		{
			// Either coroutine may be running; each is cancelled so none of its remaining steps
			// run after this reset.
			if (runningStartDrunkenessCoroutine != null)
			{
				StopCoroutine(runningStartDrunkenessCoroutine);
				runningStartDrunkenessCoroutine = null;
			}

			if (runningStopDrunkenessCoroutine != null)
			{
				StopCoroutine(runningStopDrunkenessCoroutine);
				runningStopDrunkenessCoroutine = null;
			}

			superDrunk = false;
			SoundManager.Instance.StopDrunkenessMusic();
			_characterHealth.SpecialAbilityInvulnerable = false;
			_characterHealth.ResetHealthToMaxHealth();
			_movement.MovementSpeed = this.defaultMovementSpeed;
			CurrentDrunkeness = 0f;
			
			if(drunkenessBubble != null){
				drunkenessBubble.SetBool("isSuperDrunk", false);
			}
			UpdateDrunkenessBar();
		}
		
		public void resetDrunkeness(){
			CurrentDrunkeness = 0f;
			UpdateDrunkenessBar();
		}

		/// <summary>
		/// Updates the drunkeness bar.
		/// </summary>
		protected virtual void UpdateDrunkenessBar()
		{
			// Only player characters drive the HUD, and other characters with this ability update
			// nothing; the bar spans 0 to MaximumDrunkeness for the character's PlayerID.
			if ((_character!=null) && (_character.CharacterType == Character.CharacterTypes.Player) && (GUIManager.Instance!=null))
			{
				GUIManager.Instance.UpdateDrunkenessBar(this.CurrentDrunkeness,0f,this.MaximumDrunkeness,_character.PlayerID);	
			}
		}
		
		
		/// <summary>
		/// Called when the object is enabled, sets flags back to their start values
		/// </summary>
		public virtual void DrunkenessEnabled()
		{
			superDrunk = false;
		}
	}
}
