/*
 * Chooses whether a roller shows a date, a time or both, each tagged with display name and
 * description keys.
 */
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls.DateTimeRoller
{
    public enum DateTimeRollerFormat
    {
        [EnumDisplayName("DateRollerFormatType", "DateRollerFormatTypeDescription")]
        Date,

        [EnumDisplayName("TimeRollerFormatType", "TimeRollerFormatTypeDescription")]
        Time,

        [EnumDisplayName("DateTimeRollerFormatType", "DateTimeRollerFormatTypeDescription")]
        DateTime,
    }
}
