using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Numbered from 1; there is no 0 value.
    /// </summary>
    public enum EventVisibility
    {
        // The event is hidden from the player.
        Hidden = 1,

        // The event is visible to the player.
        Revealed = 2,
    }

    /// <summary>
    /// Results arrive through callbacks with a status. Steps are unsigned, so an increment never
    /// lowers an event.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary> Loads the data of all events. </summary>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary> Loads the data of one event. </summary>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary> Increment an event. </summary>
        void IncrementEvent(String eventId, uint stepsToIncrement);
    }
}
