namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// An alarm event that the alarm server raises itself from one of its alarm items.
    /// </summary>
    public interface IInternalAlarmEvent : IAlarmEvent
    {
    }
}
