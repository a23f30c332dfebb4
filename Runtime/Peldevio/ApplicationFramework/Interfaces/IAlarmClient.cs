using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An alarm client interface that is created by the AlarmClientService
    /// </summary>
    public interface IAlarmClient : IDisposable
    {
        /// <summary>
        /// A list of current alarm events
        /// </summary>
        IBindingList AlarmEvents { get; }

        /// <summary>
        /// A list of active alarm groups for which alarms exist
        /// </summary>
        IList<IAlarmGroupInfo> AlarmGroups { get; }

        /// <summary>
        /// Acknowledges the selected alarm events
        /// </summary>
        void Acknowledge();

        /// <summary>
        /// Clears all the alarms in the alarm client and the server it is connected to.
        /// </summary>
        void Clear();
        
        /// <summary>
        /// Acknowledges a specific alarm event
        /// </summary>
        /// <param name="id">the Id of the alarm event</param>
        void Acknowledge(Guid id);

        /// <summary>
        /// Event called when the AlarmEvent list end up being changed.
        /// </summary>
        event EventHandler AlarmEventsChanged;

        /// <summary>
        /// Event called when the AlarmGroup list end up being changed.
        /// </summary>
        event EventHandler AlarmGroupsChanged;

        int AlarmEventsCount { get; }

        void Clear( IList<IAlarmEventLight> alarms );

        IList<IAlarmEventLight> GetAllAlarmEvents();
    }
}
