using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Publishes events to their subscribers; an event class names the event, the payload is what
    /// is sent.
    /// </summary>
    public interface IEventBrokerService
    {
        /// <summary>
        /// Gets the stream of payloads published for an event class, without publishing.
        /// </summary>
        IObservable<TPayload> GetEvent<TEventType, TPayload>() where TEventType : class;

        /// <summary>
        /// Sends a payload to the subscribers of an event class.
        /// </summary>
        void Publish<TEventType, TPayload>(TPayload payload) where TEventType : class;

        /// <summary>
        /// Runs the action for each payload published for the event class that passes the filter;
        /// disposing the result ends the subscription.
        /// </summary>
        IDisposable Subscribe<TEventType, TPayload>(Action<TPayload> action, Predicate<TPayload> filter = null)
            where TEventType : class;
    }
}
