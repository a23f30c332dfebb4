using System;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// the interface that all alarm events interfaces extend
    /// </summary>
    public interface IAlarmEvent : IAlarmEventLight, IStorableItem, ICloneable
    {
        /// <summary>
        /// forces the alarm to be acknowledged
        /// </summary>
        void Acknowledge();

        /// <summary>
        /// forces the alarm to be acknowledged
        /// </summary>
        void Acknowledge(string userName);

        /// <summary>
        /// sets up the alarm event for use in the alarm server
        /// </summary>
        /// <param name="alarmServer">the AlarmServer object for the alarm event to use</param>
        /// <param name="alarmEventEntry">the alarm event entry from which the parameters for alarm event are to be initialzied</param>      
        bool SetupNewAlarmEvent(IAlarmServer alarmServer, IAlarmEventEntry alarmEventEntry);

        /// <summary>
        /// initializes the AlarmEvent
        /// </summary>
        void Init();

        /// <summary>
        /// Adds this alarm event to its alarm server's Alarm Event List.
        /// </summary>
        void Add();

        /// <summary>
        /// It removes/ deletes this alarm event from its alarm server's Alarm Event List
        /// </summary>
        void Delete();

        /// <summary>
        /// gets the AlramItem object for the alarm event
        /// </summary>
        IAlarmItem AlarmItem { get;}

        /// <summary>
        /// It cancels an Alarm Condition
        /// </summary>
        void AlarmOff();

        /// <summary>
        /// It formats the String all parameters of the Alarm instance.
        /// </summary>
        /// <returns>It returns the String</returns>
        string ToString();

        /// <summary>
        /// Returns Text of the AlarmItem
        /// For more robust examples of accessing the values of the 
        /// AlarmItem see the FormatText Function in this class for more details.
        /// </summary>
        string Text { get; }
        
        /// <summary>
        /// gets or sets the AlarmItemId of the AlarmItem associated with this AlarmEvent
        /// </summary>
        Guid AlarmItemId { get; set; }

        /// <summary>
        /// gets whether to history the alarm event or not
        /// </summary>
        bool History { get; }

        /// <summary>
        /// gets whether to repeat the alarm for the count or not
        /// </summary>
        bool RepeatCount { get; }

        /// <summary>
        /// gets whether to distribute the alarm event or not
        /// </summary>
        bool EnableDistribution { get; }

        /// <summary>
        /// gets / sets whether to forece the alarm to the list or not
        /// </summary>
        bool ForceToList { get; set; }

        /// <summary>
        /// gets whether the alarm event needs to be kept at startup or not
        /// </summary>
        bool KeepAtStartup { get; }

        /// <summary>
        /// gets the alarm type
        /// </summary>
        Type AlarmEventEntryType { get; }

        /// <summary>
        /// gets the appropriate time for the current Alarm State
        /// </summary>
        DateTime GetDateTimeForAlarmState();

        /// <summary>
        /// strips away dependencies that cannot be resolved offline
        /// </summary>
        void PrepareForDatabaseExport();

        /// <summary>
        /// raises the AlarmEventInfoRequested event 
        /// </summary>
        bool FireAlarmEventInfoRequestedEvent();

        /// <summary>
        /// Updates the display text property.
        /// </summary>
        string UpdateDisplayText();
    }
}
