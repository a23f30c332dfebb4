namespace Peldevio.ApplicationFramework.Interfaces.ExternalAlarm
{
    /// <summary>
    /// Receives the values a controller driver reads, so that the controller's own alarms can be
    /// followed; values, cookies and qualities are parallel arrays.
    /// </summary>
    public interface IExternalAlarmChanged
    {
        void AlarmChange(object[] values, int[] cookies, short[] qualities);
    }
}
