namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Commands
{
    using System;

    /// <summary>
    /// Sent by the remote alarm server: alarm events that are new or changed.
    /// </summary>
    [Serializable]
    public class AlarmEventsCommand
    {
        public AlarmEventsCommand()
        {
        }

        public AlarmEventsCommand(AlarmEventInfo[] alarmEvents)
        {
            this.AlarmEvents = alarmEvents;
        }

        public AlarmEventInfo[] AlarmEvents { get; set; }
    }
}
