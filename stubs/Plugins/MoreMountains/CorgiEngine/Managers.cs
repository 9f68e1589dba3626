// Stand-in for the Corgi Engine: the game, level, input and sound managers, scene loading and the camera.
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MoreMountains.CorgiEngine
{
	/// <summary>Points, pause, the chosen character's prefabs, the level's counters and the level timer.</summary>
	public class GameManager : PersistentSingleton<GameManager>
	{
		public int Points;
		public bool IsIngame;
		public int currentEnemiesKilled;
		public int currentDeaths;
		public bool Paused { get; protected set; }
		public Character CharacterPrefab { get; protected set; }
		public Character CharacterCarPrefab { get; protected set; }

		protected bool _timerRunning;
		protected float _levelTime;

		public void Pause()
		{
			Time.timeScale = 0f;
			Paused = true;
		}

		public void UnPause()
		{
			Time.timeScale = 1f;
			Paused = false;
		}

		public void setCharacterPrefab(Character characterPrefab, Character characterCarPrefab)
		{
			CharacterPrefab = characterPrefab;
			CharacterCarPrefab = characterCarPrefab;
		}

		/// <summary>Starts the level timer from zero; the HUD's timer follows it.</summary>
		public void StartTimerForDialog()
		{
			_levelTime = 0f;
			_timerRunning = true;
		}

		protected virtual void Update()
		{
			if (_timerRunning)
			{
				_levelTime += Time.deltaTime;
				GUIManager.Instance.RefreshTimer((int)_levelTime / 60, (int)_levelTime % 60);
			}
		}
	}

	/// <summary>The level's identity, players, score thresholds and the way to the next scene.</summary>
	public class LevelManager : Singleton<LevelManager>
	{
		public LEVEL isLevel;
		public List<Character> Players = new List<Character>();
		public bool vinylUnlocked;
		public int minimalSecondsForTimeBonus = 300;
		public int minimumScoreForBronzeStar;
		public int minimumScoreForSilverStar;
		public int minimumScoreForGoldStar;

		public void FreezeCharacters() => Players.ForEach(player => player.Freeze());

		/// <summary>An empty name goes back to the start screen.</summary>
		public void GotoLevel(string levelName) => LoadingSceneManager.LoadScene(string.IsNullOrEmpty(levelName) ? "StartScreen" : levelName);
	}

	public static class LoadingSceneManager
	{
		public static void LoadScene(string sceneToLoad) => SceneManager.LoadScene(sceneToLoad);
	}

	/// <summary>The input the GUI's buttons set: horizontal movement and the drunk button.</summary>
	public class InputManager : Singleton<InputManager>
	{
		public enum MovementControls
		{
			Joystick,
			Arrows
		}

		public MMInput.IMButton DrunkButton { get; protected set; } = new MMInput.IMButton();
		public Vector2 PrimaryMovement { get; protected set; }

		public void SetHorizontalMovement(float horizontalInput) => PrimaryMovement = new Vector2(horizontalInput, PrimaryMovement.y);

		/// <summary>A press lasts one frame as ButtonDown, then is held; a release lasts one frame as ButtonUp.</summary>
		protected virtual void LateUpdate()
		{
			if (DrunkButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
			{
				DrunkButton.State.ChangeState(MMInput.ButtonStates.ButtonPressed);
			}
			else if (DrunkButton.State.CurrentState == MMInput.ButtonStates.ButtonUp)
			{
				DrunkButton.State.ChangeState(MMInput.ButtonStates.Off);
			}
		}
	}

	/// <summary>
	/// The sound and music switches, the background and drunkenness music, and one-shot sounds.
	/// A muted channel plays nothing.
	/// </summary>
	public class SoundManager : PersistentSingleton<SoundManager>
	{
		public bool MusicOn = true;
		public bool SfxOn = true;

		protected AudioSource _backgroundMusic;
		protected AudioSource _drunkenessMusic;

		public void switchSound(bool state) => SfxOn = state;

		/// <summary>Stops the music that plays, or starts the background music again.</summary>
		public void switchMusic(bool state)
		{
			MusicOn = state;
			AudioSource current = _drunkenessMusic != null ? _drunkenessMusic : _backgroundMusic;
			if (current == null)
			{
				return;
			}
			if (state)
			{
				current.Play();
			}
			else
			{
				current.Stop();
			}
		}

		/// <summary>Plays a copy of the prefab's AudioSource at the position; it is removed after the time, kept when it is -1.</summary>
		public AudioSource InstantiateAudioSource(GameObject sfx, float time, Vector3 position, Quaternion rotation)
		{
			if (!SfxOn)
			{
				return null;
			}
			GameObject copy = Instantiate(sfx, position, rotation);
			copy.SetActive(true);
			AudioSource source = copy.GetComponent<AudioSource>();
			source.Play();
			if (time != -1f)
			{
				Destroy(copy, time);
			}
			return source;
		}

		/// <summary>Replaces the background music and plays it from the start.</summary>
		public void PlayBackgroundMusic(AudioSource musicAudioSource)
		{
			if (_backgroundMusic != null && _backgroundMusic != musicAudioSource)
			{
				_backgroundMusic.Stop();
			}
			_backgroundMusic = musicAudioSource;
			_backgroundMusic.Stop();
			if (MusicOn)
			{
				_backgroundMusic.Play();
			}
		}

		public void stopBackgroundMusic() => _backgroundMusic?.Stop();

		public void pauseBackgroundMusic() => _backgroundMusic?.Pause();

		public void unpauseBackgroundMusic() => _backgroundMusic?.UnPause();

		/// <summary>Pauses the background music while the drunkenness music plays.</summary>
		public void PlayDrunkenessMusic(AudioSource drunkenessAudioSource)
		{
			pauseBackgroundMusic();
			_drunkenessMusic = drunkenessAudioSource;
			if (MusicOn)
			{
				_drunkenessMusic.Play();
			}
		}

		public void StopDrunkenessMusic()
		{
			if (_drunkenessMusic != null)
			{
				_drunkenessMusic.Stop();
				_drunkenessMusic = null;
				unpauseBackgroundMusic();
			}
		}
	}

	/// <summary>The scene's music, handed to the SoundManager.</summary>
	public class BackgroundMusic : PersistentHumbleSingleton<BackgroundMusic>
	{
		public AudioClip SoundClip;

		protected AudioSource _source;

		protected virtual void Start()
		{
			_source = gameObject.AddComponent<AudioSource>();
			_source.clip = SoundClip;
			_source.loop = true;
			SoundManager.Instance.PlayBackgroundMusic(_source);
		}

		/// <summary>Plays the music again from the start.</summary>
		public void Restart() => SoundManager.Instance.PlayBackgroundMusic(_source);
	}

	/// <summary>Shakes for the given duration; nothing is rendered, so only the shake's state is kept.</summary>
	public class CameraController : MonoBehaviour
	{
		public float ShakeIntensity { get; protected set; }
		public float ShakeDuration { get; protected set; }
		public float ShakeDecay { get; protected set; }

		/// <summary>x is the intensity, y the duration, z the decay.</summary>
		public void Shake(Vector3 shakeParameters)
		{
			ShakeIntensity = shakeParameters.x;
			ShakeDuration = shakeParameters.y;
			ShakeDecay = shakeParameters.z;
		}

		protected virtual void LateUpdate()
		{
			if (ShakeDuration > 0f)
			{
				ShakeDuration -= Time.deltaTime;
			}
		}
	}
}
