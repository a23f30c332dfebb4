namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Commands
{
    using System;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Sent by the remote alarm server: whether any alarm is in the given state.
    /// </summary>
    [Serializable]
    public class AlarmServerStateChangedCommand
    {
        public AlarmServerStateChangedCommand()
        {
        }

        public AlarmServerStateChangedCommand(AlarmState alarmState, bool isStateActive)
        {
            this.AlarmState = alarmState;
            this.IsStateActive = isStateActive;
        }

        public AlarmState AlarmState { get; set; }

        public bool IsStateActive { get; set; }
    }
}
