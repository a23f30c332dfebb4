/*
 * A route carries transfer alarm events to a bindable list of receivers. It holds filter strings,
 * the state flags from IRouteState, scheduler jobs and a RouteAction, and it raises MessageSent
 * with distribution info.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRoute : IRouteState, IProtectableItem, IPublic, IProjectGuid, IDisposable
    {
        event EventHandler<DistributionInfoEventArgs> MessageSent;

        int Id { get; set; }
        string Name { get; set; }
        bool DistributionComplete { get; set; }

        /// <summary>
        /// SupportsAlarmEvent takes the same event type as RouteMessage, so a caller can test an
        /// event before routing it.
        /// </summary>
        void RouteMessage(ITransferAlarmEvent transferAlarmEvent);
        BindingList<IReceiver> Receivers { get; set; }
        bool SupportsAlarmEvent(ITransferAlarmEvent transferAlarmEvent);

        string FilterAlarmItemDisplayName { get; set; }
        string FilterAlarmGroupName { get; set; }
        string FilterAlarmItemDisplayText { get; set; }
        ContactValidationResult ValidateReceiverContactsExistInAddressBook();

        int MessageSentListenerCount { get; set; }

        BindingList<ISchedulerJob> SchedulerJobs { get; set; }
        bool DeleteSchedulerJobFromList(ISchedulerJob schedulerJob);
        string GetSchedulerJobName();
        /// <summary>
        /// A job is added from a name, a period, a weekday and start and stop times;
        /// GetSchedulerJobName returns a name string.
        /// </summary>
        void AddSchedulerJob(string name, SchedulerJobPeriods period, DayOfWeek day, DateTime startTime, DateTime stopTime);

        RouteAction RouteAction { get; set; }
    }
}
