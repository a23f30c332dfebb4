namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Commands
{
    using System;

    /// <summary>
    /// Sent by the remote alarm server: the ids of the alarm events it deleted.
    /// </summary>
    [Serializable]
    public class AlarmEventsDeletedCommand
    {
        public AlarmEventsDeletedCommand()
        {
        }

        public AlarmEventsDeletedCommand(Guid[] alarmEventIds)
        {
            this.AlarmEventIds = alarmEventIds;
        }

        public Guid[] AlarmEventIds { get; set; }
    }
}
