/*
 * Listens on a TCP port on a background thread and reads one XML-serialized TransferAlarmEvent
 * from each connection. Each event is saved to the shared server storage and then raised through
 * AlarmEventReceived. CheckStorageForUnsentAlarmEvents replays every stored item as an event. Set
 * Port before Start. Stop clears the running flag and stops the listener, which unblocks the
 * waiting accept.
 */
namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Xml;
    using System.Xml.Serialization;

    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Events;
    using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;
    using Peldevio.ApplicationFramework.Storage.Common;
    using log4net;

    public class AlarmReceiverTCPServer : IAlarmEventReceiver
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof (AlarmReceiverTCPServer));
        private int port;
        private bool running;
        private TcpListener server;
        private Thread thread;


        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        public bool Running
        {
            get { return running; }
        }


        public void Start()
        {
            // The flag is set before the thread starts, so the accept loop is entered.
            running = true;
            thread = new Thread(ServerProcess);
            thread.Name = "Alarm distributor server";
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            if (!running) return;
            running = false;
            // The listener is null if the thread has not created it yet.
            if (server != null) server.Stop();
        }

        protected event EventHandler<TransferAlarmEventArgs> m_AlarmEventReceived;

        event EventHandler<TransferAlarmEventArgs> IAlarmEventReceiver.AlarmEventReceived
        {
            add { m_AlarmEventReceived += value; }
            remove { m_AlarmEventReceived -= value; }
        }

        private void ServerProcess()
        {
            TransferAlarmEvent alarmEvent = null;
            TcpClient t = null;
            try
            {
                // The port is read only here, so changing Port after Start has no effect on this
                // listener.
                server = new TcpListener(IPAddress.Any, port);
                server.Start();
                while (running)
                {
                    // Blocks until a client connects. Stopping the listener makes this throw, and
                    // the outer catch logs it.
                    t = server.AcceptTcpClient();

                    using (t)
                    {
                        NetworkStream networkStream = t.GetStream();
                        var xmlSerializer = new XmlSerializer(typeof (TransferAlarmEvent));
                        // Prohibits DTDs and uses no resolver, so network input cannot pull in
                        // DTDs or external resources.
                        var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                        using (XmlReader xmlReader = XmlReader.Create(networkStream, readerSettings))
                        {
                            alarmEvent = xmlSerializer.Deserialize(xmlReader) as TransferAlarmEvent;
                        }
                        // Saved while the client is still open and before subscribers are
                        // notified, so the event is stored even if a handler fails.
                        SaveAlarmEventStateToStorage(alarmEvent);
                    }
                    // Raised on this server thread after the connection is closed. Both catches
                    // sit outside the loop, so any exception ends the loop and the thread.
                    OnReceivedAlarmEvent(alarmEvent);
                }
                server.Stop();
            }
            catch (ThreadAbortException)
            {
                LOGGER.Info("Alarm distributor server process thread has been aborted.");
            }
            catch (Exception ex)
            {
                LOGGER.Warn("Alarm distributor server process throw exception", ex);
            }
        }

        public void CheckStorageForUnsentAlarmEvents()
        {
            try
            {
                TransferAlarmEvents();
            }
            catch (Exception ex)
            {
                LOGGER.Error("Error Transfering Alarm Events from storage", ex);
            }
        }


        public void SaveAlarmEventStateToStorage(ITransferAlarmEvent transferAlarmEvent)
        {
            ITransferAlarmStorableItem transferAlarm =
                AlarmDistributorHelper.CreateTransferAlarmStorableItem(transferAlarmEvent, Storage.TableName);
            transferAlarm.IPAddress = string.Empty;
            Storage.SaveItem(transferAlarm);
        }

        private IAlarmDistributorStorage Storage
        {
            get { return AlarmDistributorServerStorage.Storage; }
        }

        /// <summary>
        /// Handlers run on the caller's thread: the server thread for received alarms, or the
        /// thread that calls CheckStorageForUnsentAlarmEvents.
        /// </summary>
        private void OnReceivedAlarmEvent(ITransferAlarmEvent transferAlarmEvent)
        {
            if (m_AlarmEventReceived != null)
                m_AlarmEventReceived(this, new TransferAlarmEventArgs(transferAlarmEvent));
        }

        private void TransferAlarmEvents()
        {
            int alarmEventCount = 0;
            try
            {
                var transferAlarmStorableItems = Storage.GetTransferAlarmStorableItems();
                // With no items, the method returns without raising events or logging.
                alarmEventCount = transferAlarmStorableItems.Count();
                if (alarmEventCount == 0)
                {
                    return;
                }
                foreach (var transferAlarmStorableItem in transferAlarmStorableItems)
                {
                    OnReceivedAlarmEvent(
                        AlarmDistributorHelper.CreateTransferAlarmEvent(transferAlarmStorableItem));
                }

                LOGGER.InfoFormat("{0} transferred alarm events from storage", alarmEventCount);
            }
            catch (StorageReaderException ex)
            {
                // Only storage read failures are logged here. Other exceptions reach
                // CheckStorageForUnsentAlarmEvents, which logs them as errors.
                LOGGER.Error(ex.Message, ex);
            }
        }
    }
}
