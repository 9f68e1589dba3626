// Stand-in for the Unity engine: scene loading (UnityEngine.SceneManagement) and the social API
// (UnityEngine.Social, UnityEngine.SocialPlatforms).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	/// <summary>There are no scene files: loading a scene makes its name the active one.</summary>
	public static class SceneManager
	{
		internal static string activeScene = "";

		public static void LoadScene(string sceneName)
		{
			activeScene = sceneName;
			Debug.Log("LoadScene " + sceneName);
		}

		public static Scene GetActiveScene() => new Scene { name = activeScene };
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	/// <summary>Goes through whatever platform was made active.</summary>
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser => Active.localUser;
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}
