/*
 * Contract for sending alarm events to an IP address and taking back the result, with switches for
 * internal and external distribution, a port, a queue length and a refill from the database.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAlarmDistributorClientService
    {
        void SendAlarmEvent(IAlarmEvent alarmEvent, string ipNumber);

        void ReceiveAlarmEventResponse(ITransferAlarmEvent transferAlarmEvent, bool result, Object msg);

        int AlarmDistributorClientQueueLength { get; set; }

        bool InternalAlarmDistribution { get; set; }

        bool ExternalAlarmDistribution { get; set; }

        bool EnableSendingToAlarmDistributorServer { get; set; }

        int PortNumber { get; set; }

        void FillQueueWithAlarmsFromDatabase();
    }
}
