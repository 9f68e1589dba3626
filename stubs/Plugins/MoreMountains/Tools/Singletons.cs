// Stand-in for the MoreMountains tools: singletons that find the scene's object or make one.
using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>The scene's one instance; Instance finds it or makes a new object holding one.</summary>
	public class Singleton<T> : MonoBehaviour where T : Component
	{
		protected static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
					if (_instance == null)
					{
						_instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return _instance;
			}
		}

		protected virtual void Awake()
		{
			_instance = this as T;
		}
	}

	/// <summary>Kept across scene loads; a second instance destroys itself.</summary>
	public class PersistentSingleton<T> : Singleton<T> where T : Component
	{
		protected override void Awake()
		{
			if (_instance == null)
			{
				_instance = this as T;
				DontDestroyOnLoad(gameObject);
			}
			else if (_instance != this)
			{
				Destroy(gameObject);
			}
		}
	}

	/// <summary>Kept across scene loads; the newest instance replaces the older one.</summary>
	public class PersistentHumbleSingleton<T> : Singleton<T> where T : Component
	{
		protected override void Awake()
		{
			if (_instance != null && _instance != this)
			{
				Destroy(_instance.gameObject);
			}
			_instance = this as T;
			DontDestroyOnLoad(gameObject);
		}
	}
}
