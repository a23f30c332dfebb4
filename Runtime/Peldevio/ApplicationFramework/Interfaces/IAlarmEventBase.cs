using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Each time is null until the event has entered that state. State gives the current state, and
    /// AlarmState values also set group display order.
    /// </summary>
    public interface IAlarmEventBase
    {
        #region Properties
        /// <summary>
        /// unique alarm event guid
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Time when alarm event changes to an active state
        /// </summary>
        Nullable<DateTime> ActiveTime { get; set; }

        /// <summary>
        /// Time when alarm event changes to an inactive state
        /// </summary>
        Nullable<DateTime> InActiveTime { get; set; }

        /// <summary>
        /// Time when alarm event changes to an acknowledged state
        /// </summary>
        Nullable<DateTime> AcknowledgeTime { get; set; }

        /// <summary>
        /// Time when alarm event changes to an normal state
        /// </summary>
        Nullable<DateTime> NormalTime { get; set; }

        /// <summary>
        /// current state of the alarm event
        /// </summary>
        AlarmState State { get; set; }
        #endregion
    }
}
