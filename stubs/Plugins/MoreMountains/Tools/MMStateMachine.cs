// Stand-in for the MoreMountains tools: the state machine and its change event.
using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>Holds a current state; a change is announced through MMEventManager when TriggerEvents is on.</summary>
	public class MMStateMachine<T> : MMIStateMachine where T : struct
	{
		public GameObject Target;
		public bool TriggerEvents { get; set; }
		public T CurrentState { get; protected set; }
		public T PreviousState { get; protected set; }

		public MMStateMachine(GameObject target, bool triggerEvents)
		{
			Target = target;
			TriggerEvents = triggerEvents;
		}

		public virtual void ChangeState(T newState)
		{
			if (newState.Equals(CurrentState))
			{
				return;
			}
			PreviousState = CurrentState;
			CurrentState = newState;
			if (TriggerEvents)
			{
				MMEventManager.TriggerEvent(new MMStateChangeEvent<T>(this));
			}
		}
	}

	public struct MMStateChangeEvent<T> where T : struct
	{
		public GameObject Target;
		public T NewState;
		public T PreviousState;

		public MMStateChangeEvent(MMStateMachine<T> stateMachine)
		{
			Target = stateMachine.Target;
			NewState = stateMachine.CurrentState;
			PreviousState = stateMachine.PreviousState;
		}
	}
}
