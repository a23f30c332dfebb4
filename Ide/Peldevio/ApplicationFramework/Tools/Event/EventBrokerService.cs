/*
 * Routes in-process events through one Rx Subject per event marker type, kept in a dictionary
 * keyed by TEventType. GetEvent creates the subject on first request and hands out an observable
 * view of it, and Subscribe adds an optional filter on top. Publish pushes a payload only to a
 * subject that already exists, so publishing before anyone has asked for that event type does
 * nothing. The payload type must match the one used when the subject was created, or the cast
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Event
{
    public sealed class EventBrokerService : IEventBrokerService
    {
        /// <summary>
        /// Each value is a Subject&lt;TPayload&gt; stored as object, since the payload type differs
        /// per entry.
        /// </summary>
        private readonly Dictionary<Type, object> subjects = new Dictionary<Type, object>();

        public IObservable<TPayload> GetEvent<TEventType, TPayload>() where TEventType : class
        {
            Type typeForObservable = typeof(TEventType);

            if (!subjects.TryGetValue(typeForObservable, out object subject))
            {
                subject = new Subject<TPayload>();

                subjects[typeForObservable] = subject;
            }

            // AsObservable hides the subject, so callers cannot push values into it or complete
            // it.
            return ((Subject<TPayload>)subject).AsObservable();
        }

        public IDisposable Subscribe<TEventType, TPayload>(Action<TPayload> action, Predicate<TPayload> filter = null)
            where TEventType : class
        {
            var observable = GetEvent<TEventType, TPayload>();

            if (filter != null)
            {
                observable = observable.Where(t => filter(t));
            }

            return observable.Subscribe(action);
        }

        public void Publish<TEventType, TPayload>(TPayload payload) where TEventType : class
        {
            var typeForObservable = typeof(TEventType);

            if (subjects.TryGetValue(typeForObservable, out object subject))
            {
                ((Subject<TPayload>)subject).OnNext(payload);
            }
        }
    }
}
