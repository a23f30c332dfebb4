using System;
using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the public properties of a alarm server
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IAlarmServer : IAlarmBase
    {
        #region Public Events

        /// <summary>
        /// The three Any events pair with the IsAny properties below and carry old and new values
        /// through ValueChangedEventArgs.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        event EventHandler<ValueChangedEventArgs> AnyActive;

        [EditorBrowsable(EditorBrowsableState.Never)]
        event EventHandler<ValueChangedEventArgs> AnyInactive;

        [EditorBrowsable(EditorBrowsableState.Never)]
        event EventHandler<ValueChangedEventArgs> AnyAcknowledged;

        // Summary Properties
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool IsAnyActive { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        bool IsAnyInactive { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        bool IsAnyAcknowledged { get; }

        // End Summary Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        string Name { get; set; }


        /// <summary>
        /// Gets or sets the IComponent that sums up the active alarms into one state.
        /// </summary>
        IComponent SummaryComponent { get; set; }

        /// <summary>
        /// Gets the indicator that shows the alarm state (the notifier window shows it too).
        /// </summary>
        IAlarmIndicator AlarmIndicator { get; }

        /// <summary>
        /// Gets the list of alarm groups.
        /// </summary>
        BindingList<IAlarmGroup> AlarmGroups { get; }

        /// <summary>
        /// Gets or sets the maximum number of alarms that can be stored.
        /// </summary>
        int MaxNumberOfAlarms { get; set; }


        /// <summary>
        /// Gets all the alarm events with the specified alarmItemId.
        /// </summary>
        /// <param name="alarmItemId">The alarm item identifier of the alarm events to be returned</param>
        /// <returns>Returns an <see cref="IEventList"/> with the matching alarm events</returns>
        IEventList GetAlarmEvents(Guid alarmItemId);

        /// <summary>
        /// Gets all the unacknowledged alarm events with the specified alarmItemId.
        /// </summary>
        /// <param name="alarmItemId">The alarm item identifier of the unacknowledged alarm events to be returned.</param>
        /// <returns>Returns an <see cref="IEventList"/> with the matching alarm events.</returns>
        IEventList GetUnAcknowledgedAlarmEvents(Guid alarmItemId);

        /// <summary>
        /// Returns the alarm item that matches the specified alarm item ID, or null if the alarm item is not found in the group.
        /// </summary>
        /// <param name="alarmItemID">The alarm item ID.</param>
        /// <returns>Returns the alarm item (or null).</returns>
        IAlarmItem GetAlarmItem(Guid alarmItemID);

        /// <summary>
        /// Returns the alarm item that matches the specified alarm item name, or null if the alarm item is not found in the group.
        /// </summary>
        /// <param name="alarmItemName">The IAlarmItem.Name property to match.</param>
        /// <returns>Returns the alarm item (or null).</returns>
        IAlarmItem GetAlarmItem(string alarmItemName);

        /// <summary>
        /// Returns the alarm group name to which the specified conditon is assigned.
        /// </summary>
        /// <param name="groupId">The alarm group identifier.</param>
        /// <returns>Returns the name of the alarm group or an empty <see cref="string"/> if the <see cref="ISignal"/> could not be found.</returns>
        string GetAlarmGroupName(Guid groupId);

        /// <summary>
        /// Returns the alarm group to which the <see cref="groupId"/> conditon is assigned.
        /// </summary>
        /// <param name="groupId">The alarm group identifier.</param>
        /// <returns>Returns the <see cref="IAlarmGroup"/> of the alarm group or null if the group could not be found.</returns>
        IAlarmGroup GetGroup(ref Guid groupId);

        /// <summary>
        /// Acknowlegde an alarm by its guid.
        /// </summary>
        /// <param name="guid">The identifier of the alarm event.</param>
        void Acknowledge(Guid guid);

        /// <summary>
        /// Acknowlegde an alarm by its guid.
        /// </summary>
        /// <param name="guid">The identifier of the alarm event.</param>
        /// <param name="userName">The name of the user who has acknowledged the alarm.</param>
        void Acknowledge(Guid guid, string userName);

        /// <summary>
        /// Distribution settings below are plain properties; the interface places no range limits
        /// on queue length or port number.
        /// </summary>
        int AlarmDistributorClientQueueLength { get; set; }

        /// <summary>
        /// Settable here but read-only on IAlarmItemRepository, so the server can assign a count
        /// the repository only reports.
        /// </summary>
        int NumberOfDisabledAlarms { get; set; }

        StoreTypes StoreType { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        string AlarmDistributorServerIPNumber { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        bool EnableSendingToAlarmDistributorServer { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        bool InternalAlarmDistribution { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        bool ExternalAlarmDistribution { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        int PortNumber { get; set; }

        /// <summary>
        /// Hidden from editors but still public, so code can reach the repository directly.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        IAlarmItemRepository AlarmItemRepository { get; }
        /// <summary>
        /// Marked Advanced rather than Never, so it stays visible in editors that show advanced
        /// members.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AlarmServerMode ServerMode { get; set; }
        AlarmServerAlarmEventsState SummaryAlarmComponentMode { get; set; }

        /// <summary>
        /// The ExpressionName to read the Acknowledge state of the AlarmServer.
        /// </summary>
        IExpressionName IsAcknowledgedExpressionName { get; set; }

        /// <summary>
        /// The ExpressionName to read the Clear state of the AlarmServer.
        /// </summary>
        IExpressionName IsClearedExpressionName { get; set; }

        /// <summary>
        /// The ExpressionName to read the enable state of the AlarmServer.
        /// </summary>
        IExpressionName IsEnabledExpressionName { get; set; }

        /// <summary>
        /// Factory to create alarm events.
        /// </summary>
        IAlarmEventFactory AlarmEventFactory { get; }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Deletes the oldest <see cref="IAlarmEvent"/>(s) in the database so that the number of
        /// alarms is less than <see cref="MaxNumberOfAlarms"/>
        /// </summary>
        void DeleteOldestAlarmsInDatabase();

        /// <summary>
        /// Deletes alarms associated with a list of <see cref="IAlarmEvent"/>s.
        /// </summary>
        /// <param name="alarmEvents">List of alarms to delete.</param>
        void DeleteAlarms(IList<IAlarmEvent> alarmEvents);

        /// <summary>
        /// The alarm list is sorted on AlarmEvent.TriggerTime and AlarmEvent.Name.
        /// </summary>
        void SortAlarms();

        /// <summary>
        /// Invoke a action when it does not know in what context this alarm server call
        /// is called in. It can either be called in a task or via databinding.
        /// </summary>
        /// <param name="action">Action to invoke.</param>
        void InvokeAction(Action action);

        /// <summary>
        /// Invoke a action when it does not know in what context this alarm server call
        /// is called in. It can either be called in a task or via databinding. The advantage
        /// of this method is that different closures gets compiled for every time used.
        /// That is not the case when invoking method with a lambda expression.
        /// </summary>
        /// <param name="action">Action to invoke.</param>
        /// <param name="actionParameter">This object will be sent as a paramter to the invoke action method.</param>
        void InvokeAction(Action<object> action, object actionParameter);

        /// <summary>
        /// Event that is raised when the alarm server has been started.
        /// </summary>
        event EventHandler Running;

        /// <summary>
        /// Event that is raised when the alarm server has been enabled.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> Enabled;

        /// <summary>
        /// Event that is raised when the number of disabled alarms are changed.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> NumberOfDisabledAlarmsChanged;

        /// <summary>
        /// Prepare the storable data base, i.e. insert alarm commit to the database.
        /// </summary>
        void PrepareDatabaseForExport();

        /// <summary>
        /// Save an <see cref="IAlarmEvent"/> to storage.
        /// </summary>
        /// <param name="alarmEvent">The alarm event to save.</param>
        void SaveAlarmEventToDatabase(IAlarmEvent alarmEvent);

        /// <summary>
        /// Server-level entry point for persisting item entries, alongside the repository's own
        /// PersistToStorage.
        /// </summary>
        void PersistAlarmItemEntriesToStorage();

        /// <summary>
        /// Builds a live alarm event from a stored entry; pairs with
        /// IAlarmServerStorage.CreateAlarmEventEntries when loading history.
        /// </summary>
        IAlarmEvent CreateAlarmEvent(IAlarmEventEntry alarmEventEntry);

        #endregion

        #region Properties

        /// <summary>
        /// DeleteAlarmsInDatabaseThreshold is read-only and sits next to MaxNumberOfAlarms, which
        /// DeleteOldestAlarmsInDatabase trims towards.
        /// </summary>
        string DataBaseTableName { get; }
        int DeleteAlarmsInDatabaseThreshold { get; }

        #endregion

        #region Events

        /// <summary>
        /// The five single-alarm events are obsolete; new handlers should use AlarmsChanged or
        /// AlarmsDeleted, which carry the affected events in one batch.
        /// </summary>
        [Obsolete("Use the AlarmsChanged event instead.")]
        event EventHandler AlarmNormal;
        [Obsolete("Use the AlarmsChanged event instead.")]
        event EventHandler AlarmActive;
        [Obsolete("Use the AlarmsChanged event instead.")]
        event EventHandler AlarmInactive;
        [Obsolete("Use the AlarmsChanged event instead.")]
        event EventHandler AlarmAcknowledge;
        [Obsolete("Use the AlarmsDeleted event instead.")]
        event EventHandler AlarmDeleted;

        /// <summary>
        /// AlarmsChanged and AlarmsDeleted replace the obsolete events above with batched
        /// AlarmEventsEventArgs.
        /// </summary>
        event EventHandler<AlarmEventsEventArgs> AlarmsChanged;
        event EventHandler<AlarmEventsEventArgs> AlarmsDeleted;

        /// <summary>
        /// Raised when alarm events are removed from Active alarms.
        /// </summary>
        event EventHandler<AlarmEventsEventArgs> AlarmsActiveDeleted;

        #endregion

        #region DataBinding Items

        /// <summary>
        /// Bindable list of current alarm events for data-bound views.
        /// </summary>
        IBindingList EventList { get; }

        #endregion

        #region DataBinding Methods

        /// <summary>
        /// Matches ClearNormalAlarms on the viewer interfaces.
        /// </summary>
        void ClearNormalAlarms();

        #endregion

        void DeleteAlarms(Guid[] alarmIds);
    }
}
