namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Commands
{
    using System;

    /// <summary>
    /// Sent by a remote alarm client: delete the given alarms or, without any, clear the normal alarms.
    /// </summary>
    [Serializable]
    public class ClearAlarmsCommand
    {
        public ClearAlarmsCommand()
        {
        }

        public ClearAlarmsCommand(Guid[] alarmEvents)
        {
            this.AlarmEvents = alarmEvents;
        }

        public Guid[] AlarmEvents { get; set; }
    }
}
