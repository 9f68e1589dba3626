// Stand-in for MEC (More Effective Coroutines): Timing runs IEnumerator<float> coroutines on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
	/// <summary>Names a running coroutine.</summary>
	public struct CoroutineHandle
	{
		internal readonly int id;

		internal CoroutineHandle(int id)
		{
			this.id = id;
		}
	}

	/// <summary>
	/// A coroutine yields the local time it wants to wait until (WaitForSeconds), or NaN after WaitUntilDone.
	/// Local time advances with the scaled frame time. Unlike Unity's coroutines, these are not stopped
	/// when an object is disabled; only a kill by tag ends them early.
	/// </summary>
	public class Timing : MonoBehaviour
	{
		class Routine
		{
			public IEnumerator<float> body;
			public string tag;
			public int id;
			public double wake;
			public int? waitFor;
			public int lastFrame;
			public bool done;
		}

		static Timing instance;

		readonly List<Routine> routines = new List<Routine>();
		double localTime;
		int nextId;
		Routine current;

		static Timing Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("Timing Controller").AddComponent<Timing>();
				}
				return instance;
			}
		}

		public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) => RunCoroutine(coroutine, null);

		/// <summary>Runs the coroutine to its first yield now, then on every frame it is due.</summary>
		public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
		{
			Timing timing = Instance;
			Routine routine = new Routine { body = coroutine, tag = tag, id = ++timing.nextId };
			timing.routines.Add(routine);
			timing.Advance(routine);
			return new CoroutineHandle(routine.id);
		}

		public static float WaitForSeconds(float waitTime) => (float)(Instance.localTime + waitTime);

		/// <summary>Makes the running coroutine wait until the other one has ended.</summary>
		public static float WaitUntilDone(CoroutineHandle otherCoroutine)
		{
			Instance.current.waitFor = otherCoroutine.id;
			return float.NaN;
		}

		public static int KillCoroutines(string tag) => Kill(r => r.tag == tag);

		public static int KillCoroutines(CoroutineHandle handle) => Kill(r => r.id == handle.id);

		static int Kill(Predicate<Routine> match)
		{
			if (instance == null)
			{
				return 0;
			}
			List<Routine> killed = instance.routines.FindAll(r => match(r) && !r.done);
			killed.ForEach(r => r.done = true);
			return killed.Count;
		}

		void Update()
		{
			localTime += Time.deltaTime;
			foreach (Routine routine in routines.ToArray())
			{
				bool waiting = routine.waitFor.HasValue
					? routines.Exists(r => r.id == routine.waitFor && !r.done)
					: localTime < routine.wake - 1e-4;
				if (!routine.done && !waiting && routine.lastFrame < Time.frameCount)
				{
					Advance(routine);
				}
			}
			routines.RemoveAll(r => r.done);
		}

		void Advance(Routine routine)
		{
			Routine previous = current;
			current = routine;
			routine.waitFor = null;
			routine.lastFrame = Time.frameCount;
			try
			{
				if (!routine.body.MoveNext())
				{
					routine.done = true;
				}
				else if (!float.IsNaN(routine.body.Current))
				{
					routine.wake = routine.body.Current;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				routine.done = true;
			}
			current = previous;
		}
	}
}
