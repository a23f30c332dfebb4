using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Publishes events to their subscribers; each event type (a class used as a key) carries one
    /// payload type.
    /// </summary>
    public interface IEventBrokerService
    {
        /// <summary>
        /// The stream of payloads published for the event type.
        /// </summary>
        IObservable<TPayload> GetEvent<TEventType, TPayload>() where TEventType : class;

        /// <summary>
        /// Runs the action for each payload the filter (if any) lets through, until the returned
        /// subscription is disposed.
        /// </summary>
        IDisposable Subscribe<TEventType, TPayload>(Action<TPayload> action, Predicate<TPayload> filter = null)
            where TEventType : class;

        /// <summary>
        /// Sends the payload to the subscribers of the event type.
        /// </summary>
        void Publish<TEventType, TPayload>(TPayload payload) where TEventType : class;
    }
}
