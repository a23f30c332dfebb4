#define IS_DEAD_SUBSCRIPTIONS_REMOVER_ACTIVATED

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Threading;
using Prism.Events;

namespace Peldevio.ApplicationFramework.Tools.Event
{
    internal sealed class DeadSubscriptionsRemover
    {
        private readonly DispatcherTimer _timer;
        private readonly MethodInfo _removeDeadSubscribersMethodInfo;
        private readonly Dictionary<Type, EventBase> _eventsByType;

        internal DeadSubscriptionsRemover(IEventAggregator eventAggregator)
        {
#if IS_DEAD_SUBSCRIPTIONS_REMOVER_ACTIVATED
            _timer = new DispatcherTimer();
            _timer.Tick += Timer_Tick;
            _timer.Interval = TimeSpan.FromSeconds(10);
            _eventsByType = GetEventsByType(eventAggregator);
            _removeDeadSubscribersMethodInfo = GetRemoveDeadSubscribersMethodInfo();
            _timer.Start();
#endif
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            DoCleanup();
        }

        private void DoCleanup()
        {
            foreach (var eventBase in _eventsByType.Values)
            {
                _removeDeadSubscribersMethodInfo.Invoke(eventBase, null);
            }
        }

        internal static Dictionary<Type, EventBase> GetEventsByType(IEventAggregator eventAggregator)
        {
            return typeof(EventAggregator)
                .GetField(ReflectionLiterals.EventsByType, BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(eventAggregator) as Dictionary<Type, EventBase>;
        }

        internal static MethodInfo GetRemoveDeadSubscribersMethodInfo()
        {
            return typeof(EventBase)
                .GetMethod(ReflectionLiterals.RemoveDeadSubscribers, BindingFlags.Instance | BindingFlags.NonPublic);
        }
    }
}
