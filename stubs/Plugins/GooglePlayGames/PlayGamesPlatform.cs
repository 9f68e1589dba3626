// Stand-in for the Google Play Games plugin, a sign-in service: it signs in a local player and keeps the scores
// reported to each leaderboard. There is no Play Games server here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user;

		/// <summary>When a test sets it, sign-in attempts fail.</summary>
		public bool RefuseSignIn;

		/// <summary>The best score reported to each leaderboard id.</summary>
		public readonly Dictionary<string, long> ReportedScores = new Dictionary<string, long>();

		static PlayGamesPlatform()
		{
			Host.Resetting += () => instance = null;
		}

		PlayGamesPlatform()
		{
			user = new PlayGamesLocalUser(this);
		}

		public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

		/// <summary>Makes Play Games the platform Social goes through.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser => user;

		public void Authenticate(Action<bool> callback, bool silent)
		{
			user.authenticated = !RefuseSignIn;
			callback(user.authenticated);
		}

		public void SignOut() => user.authenticated = false;

		/// <summary>Keeps the score on the board when signed in; the callback tells whether it was.</summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated)
			{
				ReportedScores.TryGetValue(board, out long best);
				ReportedScores[board] = Math.Max(best, score);
			}
			callback(user.authenticated);
		}

		public void ShowLeaderboardUI() => Debug.Log("Play Games: leaderboards shown");

		public void ShowAchievementsUI() => Debug.Log("Play Games: achievements shown");
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		readonly PlayGamesPlatform platform;

		internal PlayGamesLocalUser(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback) => platform.Authenticate(callback, false);
	}
}
