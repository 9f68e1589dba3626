// Stand-in for the Unity engine: scripts, their coroutines and their delayed calls.
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Base of every script. The engine calls its messages by name (Awake, OnEnable, Start, Update, ...),
	/// private ones too.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		/// <summary>Runs the routine to its first yield now; as in Unity, an inactive object cannot start one.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			Host.coroutines.Add(coroutine);
			Host.Advance(coroutine);
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine) => routine.done = true;

		public void StopAllCoroutines() => Host.coroutines.ForEach(c => c.done |= c.owner == this);

		/// <summary>Calls the named method after the delay, in scaled time, even while the script is disabled.</summary>
		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Time.timeAsDouble + time, repeat = repeatRate });

		public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == this);
	}

	/// <summary>A running coroutine; the engine resumes it when what it yielded is over.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal bool done;
		internal int wakeFrame;
		internal double wakeTime;
		internal Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}
	}

	public class YieldInstruction
	{
	}

	/// <summary>Yielded from a coroutine: resumes it after the given seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
