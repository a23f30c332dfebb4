namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// the interface used by the alarm event to communicate with the composite alarm
    /// </summary>
    public interface IAlarmChildCallback
    {
        /// <summary>
        /// notifies the composite of a change to the alarm state
        /// </summary>
        /// <param name="oldState">old state of the child alarm event</param>
        /// <param name="newState">new state of the child alarm event</param>
        /// <param name="alarmEvent">the alarm event whose state has changed</param>
        void NotifyStateChanged(AlarmState oldState, AlarmState newState, IAlarmEvent alarmEvent);
    }
}
