// Stand-in for the MoreMountains tools: achievement rules and the achievement manager.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>Base of a game's achievement rules: listens to game events while enabled.</summary>
	public class MMAchievementRules : MonoBehaviour, MMEventListener<MMGameEvent>
	{
		/// <summary>Game events carry no rule of their own; a game's rules override this.</summary>
		public virtual void OnMMEvent(MMGameEvent gameEvent)
		{
		}

		protected virtual void OnEnable()
		{
			this.MMEventStartListening<MMGameEvent>();
		}

		protected virtual void OnDisable()
		{
			this.MMEventStopListening<MMGameEvent>();
		}
	}

	/// <summary>Keeps each achievement's progress and the unlocked ones for the run.</summary>
	public static class MMAchievementManager
	{
		public static readonly Dictionary<string, int> Progress = new Dictionary<string, int>();
		public static readonly HashSet<string> Unlocked = new HashSet<string>();

		static MMAchievementManager()
		{
			Host.Resetting += () =>
			{
				Progress.Clear();
				Unlocked.Clear();
			};
		}

		public static void AddProgress(string achievementID, int newProgress)
		{
			Progress.TryGetValue(achievementID, out int progress);
			Progress[achievementID] = progress + newProgress;
		}

		public static void UnlockAchievement(string achievementID) => Unlocked.Add(achievementID);
	}
}
