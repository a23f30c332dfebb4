using System;
using Prism.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Wrapper around the Prism event aggregator.
    /// </summary>
    public interface IEventBrokerService
    {
        /// <summary>
        /// Gets the instance of a EventAgregator-Event. This method is used to get the actual EventObject without publishing it.
        /// </summary>
        /// <typeparam name="T">the type of <see cref="PubSubEvent{TPayload}"/> to get</typeparam>
        /// <returns>the instance of a EventAgregator-Event</returns>
        T GetEvent<T>() where T : EventBase, new();

        /// <summary>
        /// Publishes an Event with no TPayload. Since the core doesn't have control over creating the event itself, the user has to create a a type for sending messages.
        /// </summary>
        /// <typeparam name="TEventType"><see cref="PubSubEvent{TPayload}"/> to use for publishing</typeparam>
        /// <typeparam name="TPayload">the type of the object to send.</typeparam>
        /// <param name="payload">the object to send</param>
        void Publish<TEventType,TPayload>(TPayload payload)
            where TEventType : PubSubEvent<TPayload>, new();

        /// <summary>
        /// The default ThreadOption.PublisherThread runs the handler on the publishing thread. With
        /// keepSubscriberReferenceAlive false, Prism holds only a weak reference, so the subscriber
        /// can be collected unless it is referenced elsewhere. The filter decides, per payload,
        /// whether the handler runs.
        /// </summary>
        SubscriptionToken Subscribe<TEventType, TPayload>(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false, Predicate<TPayload> filter = null)
            where TEventType : PubSubEvent<TPayload>, new();

        /// <summary>
        /// Unsubscribe using the token returned by Subscribe.
        /// </summary>
        void Unsubscribe<TEventType, TPayload>(SubscriptionToken subscriptionToken)
            where TEventType : PubSubEvent<TPayload>, new();

        /// <summary>
        /// Unsubscribe using the same delegate that was passed to Subscribe.
        /// </summary>
        void Unsubscribe<TEventType, TPayload>(Action<TPayload> action) 
            where TEventType : PubSubEvent<TPayload>, new();
    }
}
