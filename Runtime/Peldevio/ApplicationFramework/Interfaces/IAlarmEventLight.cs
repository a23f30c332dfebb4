using System;
using System.Drawing;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface defines the minimum set of API that an Alarm Event must support.
    /// </summary>
    public interface IAlarmEventLight
    {
        /// <summary>
        /// Gets or sets time when alarm event changes to an acknowledge state
        /// Used for group (internal use only)
        /// </summary>
        Nullable<DateTime> AcknowledgeTime { get; set; }

        /// <summary>
        /// Gets or sets time when alarm event changes to an active state
        /// Used for group (internal use only)
        /// </summary>
        Nullable<DateTime> ActiveTime { get; set; }

        /// <summary>
        /// Gets or sets time when alarm event changes to an active state
        /// Used for group (internal use only)
        /// </summary>
        Nullable<DateTime> InActiveTime { get; set; }

        /// <summary>
        /// Gets or sets time when alarm event changes to an normal state
        /// Used for group (internal use only)
        /// </summary>
        Nullable<DateTime> NormalTime { get; set; }

        /// <summary>
        /// unique alarm guid
        /// </summary>
        Guid Id{ get; }

        /// <summary>
        /// current state of the alarm (text version)
        /// </summary>
        AlarmState State { get; set; }

        /// <summary>
        /// text for the state of the Alarm (Displayed in listview)
        /// </summary>
        string DisplayState { get; }

        /// <summary>
        /// text to be displayed as the alarm message (Displayed in listview)
        /// </summary>
        string DisplayText {get; set;}

        /// <summary>
        /// text of Alarm group
        /// </summary>
        string AlarmGroupText { get; }

        /// <summary>
        /// Name of the Alarm Group
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        string AlarmGroupName { get; }

        /// <summary>
        /// text for the display name
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        string AlarmItemDisplayName { get; set; }

        /// <summary>
        /// number of repetitions of the alarm 
        /// </summary>
        int Count { get; set; }

        /// <summary>
        /// the sort index value to be displayed in the list view
        /// </summary>
        int SortIndex { get; set; }

        /// <summary>
        /// the background brush for display grid
        /// </summary>
        SolidBrush BackBrush { get; set; }

        /// <summary>
        /// the foreground brush for the display grid
        /// </summary>
        SolidBrush ForeBrush { get; set; }
    }
}
