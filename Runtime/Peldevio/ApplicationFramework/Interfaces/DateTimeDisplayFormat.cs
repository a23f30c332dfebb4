using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The different formats DateTime values can take when displayed on a Terminal
    /// </summary>
    public enum DateTimeDisplayFormat
    {
        /// <summary>
        /// Display the date and time
        /// </summary>
        [EnumDisplayName("DateAndTimeDateTimeDisplayFormat")]
        DateAndTime = 0,
        /// <summary>
        /// Only display the date
        /// </summary>
        [EnumDisplayName("DateDateTimeDisplayFormat")]
        Date,
        /// <summary>
        /// Only display the time
        /// </summary>
        [EnumDisplayName("TimeDateTimeDisplayFormat")]
        Time,

        /// <summary>
        /// The name the generated screens use for DateAndTime
        /// </summary>
        DateTime = DateAndTime,

        /// <summary>
        /// The name the database export's date folders use for Date
        /// </summary>
        LongDate = Date,
        // The names the digital clock and the trend time scale use for the same formats.
        ShortDateLongTime = DateAndTime,
        TimeOnly = Time,

        /// <summary>
        /// The date as year-month-day and the time: sorts as text (file lists)
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        YearMonthDayTime = 3
    };
}
