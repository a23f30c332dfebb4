using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// interface used by alarms for common functionality
    /// </summary>
    public interface IAlarmBase : IComponent, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the composite output devices.
        /// It contains a list of output devices associated with an alarm item.
        /// </summary>
        /// <value>The composite output devices.</value>
        ICompositeOutputDevices CompositeOutputDevices { get; set;}

        /// <summary>
        /// Forces the alarm to be acknowledged
        /// </summary>
        void Acknowledge();

        /// <summary>
        /// Forces the alarm to be acknowledged
        /// </summary>
        void Acknowledge(string userName);

        /// <summary>
        /// gets the alarm's id
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// gets or sets the alarm server
        /// </summary>
        IAlarmServer AlarmServer { get; set; }

        /// <summary>
        /// determines whether the alarm is enabled or not
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// raises the AlarmEventInfoRequested event 
        /// </summary>
        /// <param name="alarmEvent">the alarm event for which the information is required</param>
        bool FireAlarmEventInfoRequestedEvent(IAlarmEventLight alarmEvent);

        /// <summary>
        /// This event is raised to request information about an alarm event by any external systems that wish to be provided with such information.
        /// </summary>
        event EventHandler<AlarmEventEventArgs> AlarmEventInfoRequested;

        void UpdateName();
    }
}
