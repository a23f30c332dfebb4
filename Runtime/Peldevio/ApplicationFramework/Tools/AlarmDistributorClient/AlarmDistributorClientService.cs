/*
 * Client-side entry point for alarm distribution, reached through IAlarmDistributorClientService.
 * Creating it builds and starts an AlarmCallThreader, whose thread waits until
 * FillQueueWithAlarmsFromDatabase loads stored alarms for sending. New alarm events take a
 * separate path that does not use the queue. When sending is enabled and internal distribution is
 * on, each event is converted to a transfer event and handed straight to the server object
 * registered under the global reference "AlarmDistributor". Port and queue-length settings are
 * passed to the threader, which writes them into the client storage.
 */
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;

#pragma warning disable IDE0060

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorClient
{
    public class AlarmDistributorClientService : IAlarmDistributorClientService
    {
        private readonly IAlarmCallThreader queueThreader;
        private IAlarmDistributorServer distributorWebService;
        private int portNumber;

        /// <summary>
        /// An event is forwarded only when both EnableSendingToAlarmDistributorServer and
        /// InternalAlarmDistribution are true.
        /// </summary>
        private bool useInternalAlarmDistribution;
        private bool useExternalAlarmDistribution;
        private bool enableSendingToAlarmDistributorServer;

        /// <summary>
        /// The thread starts at once; with an empty queue it just blocks on its event until items
        /// are enqueued.
        /// </summary>
        public AlarmDistributorClientService()
        {
            queueThreader = new AlarmCallThreader();
            queueThreader.Start();
        }

        void IAlarmDistributorClientService.SendAlarmEvent(IAlarmEvent alarmEvent, string source)
        {
            SendAlarmEventOnInternal(alarmEvent, source);
        }

        void IAlarmDistributorClientService.ReceiveAlarmEventResponse(ITransferAlarmEvent alarmEvent, bool acknowledged, object respone)
        {
            ReceiveAlarmEventResponseInternal(alarmEvent, acknowledged, respone);
        }

        void IAlarmDistributorClientService.FillQueueWithAlarmsFromDatabase()
        {
            FillQueueWithAlarmsFromDatabase();
        }

        /// <summary>
        /// Only loads stored alarms into the threader's queue; the background thread does the
        /// sending.
        /// </summary>
        private void FillQueueWithAlarmsFromDatabase()
        {
            queueThreader.FillQueueWithStorageItems();
        }


        int IAlarmDistributorClientService.AlarmDistributorClientQueueLength
        {
            get { return AlarmDistributorClientQueueLength; }
            set { AlarmDistributorClientQueueLength = value; }
        }

        bool IAlarmDistributorClientService.InternalAlarmDistribution
        {
            get { return InternalAlarmDistribution; }
            set { InternalAlarmDistribution = value; }
        }

        bool IAlarmDistributorClientService.ExternalAlarmDistribution
        {
            get { return ExternalAlarmDistribution; }
            set { ExternalAlarmDistribution = value; }
        }

        bool IAlarmDistributorClientService.EnableSendingToAlarmDistributorServer
        {
            get { return EnableSendingToAlarmDistributorServer; }
            set { EnableSendingToAlarmDistributorServer = value; }
        }

        int IAlarmDistributorClientService.PortNumber
        {
            get { return PortNumber; }
            set { PortNumber = value; }
        }

        private bool InternalAlarmDistribution
        {
            get
            {
                return useInternalAlarmDistribution;
            }
            set
            {
                useInternalAlarmDistribution = value;
            }
        }

        private bool ExternalAlarmDistribution
        {
            get
            {
                return useExternalAlarmDistribution;
            }
            set
            {
                useExternalAlarmDistribution = value;
            }
        }

        private bool EnableSendingToAlarmDistributorServer
        {
            get
            {
                return enableSendingToAlarmDistributorServer;
            }
            set
            {
                enableSendingToAlarmDistributorServer = value;
            }
        }

        /// <summary>
        /// Stores the port and pushes it into the threader, which in turn writes it to the client
        /// storage.
        /// </summary>
        private int PortNumber
        {
            get
            {
                return portNumber;
            }
            set
            {
                portNumber = value;
                queueThreader.PortNumber = portNumber;
            }
        }

        /// <summary>
        /// Returns before any conversion when sending is disabled. With sending enabled but
        /// internal distribution off, the converted event is not passed anywhere.
        /// </summary>
        private void SendAlarmEventOnInternal(IAlarmEvent alarmEvent, string source)
        {
            if (!EnableSendingToAlarmDistributorServer)
            {
                return;
            }
            ITransferAlarmEvent transAlarmEvent = AlarmDistributorHelper.CreateTransferAlarmEvent(alarmEvent);

            if (InternalAlarmDistribution)
            {
                DistributeAlarmToInternalServer(transAlarmEvent);
            }
        }

        /// <summary>
        /// Looks the server object up on first use and caches it. A null result is not cached, so
        /// the lookup is repeated on each access until it succeeds.
        /// </summary>
        private IAlarmDistributorServer DistributorWebService
        {
            get
            {
                if (distributorWebService == null)
                {
                    IGlobalReferenceService service = ServiceContainerCF.GetService<IGlobalReferenceService>();
                    distributorWebService = service.GetObject<IAlarmDistributorServer>("AlarmDistributor");
                }

                return distributorWebService;
            }
        }

        /// <summary>
        /// Returns quietly when no server object can be resolved or conversion gave null; the
        /// second DistributorWebService read returns the cached instance.
        /// </summary>
        private void DistributeAlarmToInternalServer(ITransferAlarmEvent alarmEvent)
        {
            if ((DistributorWebService == null) || (alarmEvent == null))
            {
                return;
            }

            DistributorWebService.DistributeAlarmInternally(alarmEvent);

        }

        private void ReceiveAlarmEventResponseInternal(ITransferAlarmEvent alarmEvent, bool acknowledged, object respone)
        {
        }

        #region IAlarmDistributorClientService Members

        /// <summary>
        /// Has no field of its own; reads and writes go to the threader's MaxQueueLength, which
        /// also sets the storage's MaxStoredItems.
        /// </summary>
        private int AlarmDistributorClientQueueLength
        {
            get { return queueThreader.MaxQueueLength; }
            set { queueThreader.MaxQueueLength = value; }
        }

        #endregion
    }
}
