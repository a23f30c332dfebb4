/*
 * Pairs of calls that register and unregister an AlarmState with the server.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAlarmServerEventState
    {
        void RegisterAlarmEventState(AlarmState alarmState);
        void UnRegisterAlarmEventState(AlarmState alarmState);
    }
}
