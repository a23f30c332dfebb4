using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface defines the 4 available alarm events for Child Alarms
    /// </summary>
    public interface IAlarmEvents
    {
        //Child Alarm Events

        /// <summary>
        /// Alarm Event triggered as soon as a condition meets the alarm 
        /// </summary>
        event EventHandler AlarmAcknowledge;

        /// <summary>
        /// Alarm Event triggered as soon as a condition meets the alarm 
        /// </summary>
        event EventHandler AlarmActive;
        /// <summary>
        /// Alarm Event triggered as soon as a condition meets the alarm 
        /// </summary>
        event EventHandler AlarmInactive;
        /// <summary>
        /// Alarm Event triggered as soon as a condition meets the alarm 
        /// </summary>
        event EventHandler AlarmNormal;
    }
}
