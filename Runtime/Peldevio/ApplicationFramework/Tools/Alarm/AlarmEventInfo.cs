/*
 * Serializable snapshot of an alarm event's display data, copied property by property from an
 * IAlarmEventLight.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    using System;
    using Interfaces;

    /// <summary>
    /// Kapselt die Informationen eines Alarmevents.
    /// </summary>
    [Serializable]
    public class AlarmEventInfo
    {
        /// <summary>
        /// Leaves every property at its default, for serializers that need a parameterless
        /// constructor or callers that set the values themselves.
        /// </summary>
        public AlarmEventInfo()
        { }

        /// <summary>
        /// Copies the values once, so later changes to the source are not seen. Text is taken from
        /// DisplayText, and a null alarmEvent throws on the first access.
        /// </summary>
        public AlarmEventInfo(IAlarmEventLight alarmEvent)
        {
            this.Id = alarmEvent.Id;
            this.Text = alarmEvent.DisplayText;
            this.SortIndex = alarmEvent.SortIndex;
            this.NormalTime = alarmEvent.NormalTime;
            this.AcknowledgeTime = alarmEvent.AcknowledgeTime;
            this.AlarmGroupName = alarmEvent.AlarmGroupName;
            this.Count = alarmEvent.Count;
            this.ActiveTime = alarmEvent.ActiveTime;
            this.InActiveTime = alarmEvent.InActiveTime;
            this.State = alarmEvent.State;
            this.AlarmItemDisplayName = alarmEvent.AlarmItemDisplayName;
        }

        public Guid Id { get; set; }
        public AlarmState State { get; set; }
        public string Text { get; set; }
        public string AlarmGroupName { get; set; }
        public string AlarmItemDisplayName { get; set; }
        public DateTime? AcknowledgeTime { get; set; }
        public DateTime? ActiveTime { get; set; }
        public DateTime? InActiveTime { get; set; }
        public DateTime? NormalTime { get; set; }
        public int Count { get; set; }
        public int SortIndex { get; set; }
    }
}
