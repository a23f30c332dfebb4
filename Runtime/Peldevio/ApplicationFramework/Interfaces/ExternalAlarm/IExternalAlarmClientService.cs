namespace Peldevio.ApplicationFramework.Interfaces.ExternalAlarm
{
    /// <summary>
    /// Creates the external alarm client of a controller. Drivers use external alarms only when
    /// this service is registered.
    /// </summary>
    public interface IExternalAlarmClientService
    {
        IExternalAlarmChanged CreateExternalAlarmClient(IDataSourceContainer dataSourceContainer);
    }
}
