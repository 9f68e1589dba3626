// Stand-in for the MoreMountains tools: the event manager, its listener registration and the game event.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
	public interface MMEventListenerBase
	{
	}

	/// <summary>Hands each triggered event to the listeners registered for its type.</summary>
	public static class MMEventManager
	{
		static readonly Dictionary<Type, List<MMEventListenerBase>> subscribers = new Dictionary<Type, List<MMEventListenerBase>>();

		static MMEventManager()
		{
			// Every subscriber of every event type is dropped when Host.Reset runs; the
			// MoreMountains event manager has no such reset and keeps its listeners.
			Host.Resetting += subscribers.Clear;
		}

		public static void AddListener<MMEvent>(MMEventListener<MMEvent> listener)
		{
			if (!subscribers.TryGetValue(typeof(MMEvent), out List<MMEventListenerBase> list))
			{
				subscribers[typeof(MMEvent)] = list = new List<MMEventListenerBase>();
			}
			if (!list.Contains(listener))
			{
				list.Add(listener);
			}
		}

		public static void RemoveListener<MMEvent>(MMEventListener<MMEvent> listener)
		{
			if (subscribers.TryGetValue(typeof(MMEvent), out List<MMEventListenerBase> list))
			{
				list.Remove(listener);
			}
		}

		public static void TriggerEvent<MMEvent>(MMEvent newEvent)
		{
			if (subscribers.TryGetValue(typeof(MMEvent), out List<MMEventListenerBase> list))
			{
				foreach (MMEventListenerBase listener in list.ToArray())
				{
					((MMEventListener<MMEvent>)listener).OnMMEvent(newEvent);
				}
			}
		}
	}

	public static class MMEventRegister
	{
		public static void MMEventStartListening<EventType>(this MMEventListener<EventType> caller) => MMEventManager.AddListener(caller);

		public static void MMEventStopListening<EventType>(this MMEventListener<EventType> caller) => MMEventManager.RemoveListener(caller);
	}

	/// <summary>A named game event.</summary>
	public struct MMGameEvent
	{
		public string EventName;

		public MMGameEvent(string newName)
		{
			EventName = newName;
		}
	}
}
