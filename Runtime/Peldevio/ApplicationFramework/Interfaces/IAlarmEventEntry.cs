using System;
using System.Data;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An interface used to retreive the data about alarm events stored in the database
    /// </summary>
    public interface IAlarmEventEntry
    {
        #region Properties
        /// <summary>
        /// Unique alarm event id
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Type of the alarm event (analog, digital, message)
        /// </summary>
        string AlarmEventType { get; set; }

        /// <summary>
        /// Name of the alarm item.
        /// </summary>
        string AlarmItemName { get; set; }

        /// <summary>
        /// The state of the alarm event (not include normal)
        /// </summary>
        AlarmState State { get; set; }

        /// <summary>
        /// Time when the alarm event changes to an active state
        /// </summary>
        Nullable<DateTime> ActiveTime { get; set; }

        /// <summary>
        /// Time when the alarm event changes to an inactive state
        /// </summary>
        Nullable<DateTime> InactiveTime { get; set; }

        /// <summary>
        /// Time when the alarm event changes to an acknowledged state
        /// </summary>
        Nullable<DateTime> AcknowledgeTime { get; set; }

        /// <summary>
        /// Time when the alarm event changes to an normal state
        /// </summary>
        Nullable<DateTime> NormalTime { get; set; }

        /// <summary>
        /// A semicolon seperated string containing tagname=value pairs describing the values of tags used for the dynamic text resolution at the time when the alarm event occured
        /// </summary>
        string DynamicValues { get; set; }

        /// <summary>
        /// the number of times an alarm event has occurred
        /// </summary>
        int Count { get; set; }

        /// <summary>
        /// The alarm's text.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// The alarm's display name.
        /// </summary>
        string AlarmItemDisplayName { get; set; }

        #endregion

        /// <summary>
        /// Reads alarm event data from the database.
        /// </summary>
        IAlarmEventEntry CreateFromRecord(IDataRecord record);
    }
}
