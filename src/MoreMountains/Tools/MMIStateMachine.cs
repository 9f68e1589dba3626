using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>
	/// An interface for StateMachines, as you might want MMStateMachine<T>, MMStateMachine<EnemyStates> and MMStateMachine<JoystickModes>
	/// This will simplify managing events on all of them.
	/// </summary>
	public interface MMIStateMachine
	{
		/// <summary>
		/// Being non-generic, this lets code toggle event triggering on state machines of any state
		/// type.
		/// </summary>
		bool TriggerEvents { get; set; }
	}
}
