namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface to the transfer alarm event, like the Pdf Export
    /// </summary>
    public interface ITransferAlarmEvent : ITransferAlarmEventBase
    {        
        /// <summary>
        /// AlarmGroup, it stores if the group has already been assigned
        /// </summary>
        string AlarmGroupText { get; set; }

        /// <summary>
        /// Returns the event's values as an object array, for example for export.
        /// </summary>
        object[] GetAlarmEventObject();
    }
}
