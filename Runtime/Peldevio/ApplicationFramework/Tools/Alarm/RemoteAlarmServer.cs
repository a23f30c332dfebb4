/*
 * Bridges a local alarm server to remote clients over a DotNetRemoting sync server. Initialize
 * looks up the alarm server through the global reference service and subscribes to its change and
 * deletion events and to the state service's acknowledged, active and inactive events, then starts
 * the remoting server on the given port. When a client connects, RegisterClient sends it the alarm
 * groups, the three state flags and a capped snapshot of alarm events, once per client. Later
 * changes are broadcast, and each broadcast first registers any connected client not yet seen.
 * Incoming acknowledge and clear commands are handed to the alarm server asynchronously, and
 * client bookkeeping and broadcasts share publishEventsLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Core.Api.DataSource;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.GlobalReference;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Tools.Alarm.Remoting;
using Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Commands;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    public class RemoteAlarmServer : IRemoteAlarmServer, IDisposable
    {
        /// <summary>
        /// Cap on alarm events per message, in effect until Initialize replaces it.
        /// </summary>
        public const int DefaultMaximumAlarmEventsToDistribute = 100;
        private static readonly ILog log = LogManager.GetLogger(typeof(RemoteAlarmServer));
        /// <summary>
        /// Held while registeredClientIds changes and while broadcasting, so a client's initial
        /// snapshot and a broadcast are never sent at the same time.
        /// </summary>
        private readonly object publishEventsLock;
        /// <summary>
        /// Client ids whose initial snapshot has been sent; only true is ever stored, and entries
        /// are removed when the client reports Restarting.
        /// </summary>
        private readonly Dictionary<int, bool> registeredClientIds;
        /// <summary>
        /// Its Value is first read in InitializeConnectionToAlarmServer, so the service is resolved
        /// there.
        /// </summary>
        private readonly ILazy<IGlobalReferenceService> lazyGlobalReferenceService;
        private int maximumAlarmEventsToDistribute;
        private IAlarmServer alarmServer;
        private IAlarmServerStateService alarmServerStateService;
        private DotNetRemoting.SyncServer remotingSyncServer;

        /// <summary>
        /// Takes the global reference service lazily from the service container.
        /// </summary>
        public RemoteAlarmServer()
            : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        public RemoteAlarmServer(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            Assert.IsNotNull(globalReferenceService, "globalReferenceService != null");

            this.publishEventsLock = new object();
            this.lazyGlobalReferenceService = globalReferenceService;
            this.maximumAlarmEventsToDistribute = RemoteAlarmServer.DefaultMaximumAlarmEventsToDistribute;
            this.registeredClientIds = new Dictionary<int, bool>();
        }

        /// <summary>
        /// Resolved from the service container on first access and cached; a null result is not
        /// cached, so the container is asked again on the next access.
        /// </summary>
        public IAlarmServerStateService AlarmServerStateService
        {
            get
            {
                if (this.alarmServerStateService == null)
                {
                    this.alarmServerStateService = ServiceContainerCF.GetService<IAlarmServerStateService>();
                }

                return this.alarmServerStateService;
            }
        }

        /// <summary>
        /// True when the count is positive, e.g. NumberOfActive of 3 gives true and 0 gives false.
        /// </summary>
        private bool IsAnyAlarmActiveUnacknowledged
        {
            get { return this.AlarmServerStateService.NumberOfActive > 0; }
        }

        private bool IsAnyAlarmInactiveUnacknowledged
        {
            get { return this.AlarmServerStateService.NumberOfInactive > 0; }
        }

        private bool IsAnyAlarmAcknowledged
        {
            get { return this.AlarmServerStateService.NumberOfAcknowledged > 0; }
        }

        /// <summary>
        /// Copies the first N entries of the event list, where N is the smaller of the cap and the
        /// list count: with cap 100 and 250 events it sends entries 0 to 99, with 40 events all 40.
        /// Needs Initialize to have set alarmServer, and each entry must be an IAlarmEventLight or
        /// the cast throws.
        /// </summary>
        public void SendAlarmEvents(int clientId)
        {
            var alarmEventList = alarmServer.EventList;

            var numberOfEventsToDistribute = Math.Min(this.maximumAlarmEventsToDistribute, alarmServer.EventList.Count);
            var alarmEvents = new AlarmEventInfo[numberOfEventsToDistribute];

            for (var i = 0; i < numberOfEventsToDistribute; i++)
            {
                var alarmEventInfo = new AlarmEventInfo((IAlarmEventLight)alarmEventList[i]);

                alarmEvents[i] = alarmEventInfo;
            }

            // Goes through PublishCommand, so a single event is sent bare and any other count is
            // wrapped in AlarmEventsCommand.
            SendCommandToClient(clientId, alarmEvents);
        }

        /// <summary>
        /// The cap is stored first because the event handlers registered during connection read it,
        /// and the alarm server is connected before remoting starts so a connecting client's
        /// snapshot has an alarm server to read from.
        /// </summary>
        protected virtual void Initialize(int serverPort, int maximumAlarmEventsToDistribute)
        {
            this.maximumAlarmEventsToDistribute = maximumAlarmEventsToDistribute;

            InitializeConnectionToAlarmServer();
            InitializeRemoting(serverPort);
        }

        /// <summary>
        /// The null check makes a second call skip the remoting shutdown; UnregisterEventHandlers
        /// then reads AlarmServerStateService, which resolves the service from the container if it
        /// was never cached.
        /// </summary>
        protected virtual void Dispose()
        {
            if (this.remotingSyncServer != null)
            {
                this.remotingSyncServer.Stop();
                this.remotingSyncServer.Dispose();

                this.remotingSyncServer = null;
            }

            UnregisterEventHandlers();
        }

        private void InitializeRemoting(int serverPort)
        {
            this.remotingSyncServer = new Remoting.PeldevioSyncServer();

            this.remotingSyncServer.StartServer();
            this.remotingSyncServer["Port"] = serverPort;

            this.remotingSyncServer.RegisterLicenseCode("AM10189562");

            // Status and data handlers are attached after the server has been started and
            // configured, so only events raised after this point reach this class.
            this.remotingSyncServer.StatusHandler += OnRemotingStatusChanged;
            this.remotingSyncServer.DataReceivedHandler += OnRemotingDataReceived;
        }

        private void InitializeConnectionToAlarmServer()
        {
            // The result may be null; RegisterEventHandlers then skips the alarm server
            // subscriptions.
            this.alarmServer = this.lazyGlobalReferenceService.Value.GetObject<IAlarmServer>("AlarmServer");

            RegisterEventHandlers();
        }

        /// <summary>
        /// Sends every group as one AlarmGroupInfo array, directly rather than through
        /// PublishCommand, so even one group arrives as an array.
        /// </summary>
        private void GetAlarmGroups(int clientId)
        {
            var alarmGroupsToGet = alarmServer.AlarmGroups;
            var alarmGroups = new AlarmGroupInfo[alarmGroupsToGet.Count];

            for (var i = 0; i < alarmGroupsToGet.Count; i++)
            {
                var alarmGroupInfo = new AlarmGroupInfo(alarmGroupsToGet[i]);

                alarmGroups[i] = alarmGroupInfo;
            }

            SendCommandToClient(clientId, alarmGroups);
        }

        private void RegisterEventHandlers()
        {
            if (alarmServer != null)
            {
                alarmServer.AlarmsChanged += OnAlarmServerAlarmsChanged;
                alarmServer.AlarmsDeleted += OnAlarmServerAlarmsDeleted;
            }

            // The state service subscriptions are made whether or not the alarm server was found.
            this.AlarmServerStateService.AnyAcknowledged += OnAlarmServerStateServiceAnyAcknowledged;
            this.AlarmServerStateService.AnyActive += OnAlarmServerStateServiceAnyActive;
            this.AlarmServerStateService.AnyInactive += OnAlarmServerStateServiceAnyInactive;
        }

        private void UnregisterEventHandlers()
        {
            if (alarmServer != null)
            {
                alarmServer.AlarmsChanged -= OnAlarmServerAlarmsChanged;
                alarmServer.AlarmsDeleted -= OnAlarmServerAlarmsDeleted;
            }

            this.AlarmServerStateService.AnyAcknowledged -= OnAlarmServerStateServiceAnyAcknowledged;
            this.AlarmServerStateService.AnyInactive -= OnAlarmServerStateServiceAnyInactive;
            this.AlarmServerStateService.AnyActive -= OnAlarmServerStateServiceAnyActive;
        }

        private void OnAlarmServerAlarmsDeleted(object sender, AlarmEventsEventArgs e)
        {
            // Only ids are sent, capped like events: 150 deletions with a cap of 100 send the
            // first 100 ids.
            var command = new AlarmEventsDeletedCommand(e.AlarmEvents.Select(alarmEvent => alarmEvent.Id).Take(this.maximumAlarmEventsToDistribute).ToArray());

            SendCommandToAllClients(command);
        }

        private void OnAlarmServerAlarmsChanged(object sender, AlarmEventsEventArgs e)
        {
            // Converted and capped the same way, then published through the array overload of
            // SendCommandToAllClients.
            var alarmEventInfos = e.AlarmEvents.Select(alarmEvent => new AlarmEventInfo(alarmEvent)).Take(this.maximumAlarmEventsToDistribute).ToArray();

            SendCommandToAllClients(alarmEventInfos);
        }

        private void OnRemotingDataReceived(int clientId, object msg)
        {
            // The message is tried as an acknowledge command, then as a clear command; anything
            // else is ignored.
            if (this.TryGetAcknowledgeCommand(msg))
            {
                return;
            }

            this.TryGetClearCommand(msg);
        }

        private bool TryGetAcknowledgeCommand(object msg)
        {
            var cmdObj = msg as AcknowledgeAlarmsCommand;

            if (cmdObj == null)
            {
                return false;
            }

            var id = cmdObj.Id;

            // Guid.Empty means acknowledge through the overload taking only the user name; any
            // other id acknowledges that single alarm, and the explicit Action<Guid, string>
            // selects the two-argument overload.
            if (id == Guid.Empty)
            {
                // Queued through InvokeAsynchronous, so the remoting callback returns without
                // waiting for the alarm server.
                PeldevioApplication.InvokeAsynchronous(this.alarmServer.Acknowledge, cmdObj.UserName);
            }
            else
            {
                PeldevioApplication.InvokeAsynchronous(new Action<Guid, string>(this.alarmServer.Acknowledge), id, cmdObj.UserName);
            }

            return true;
        }

        private bool TryGetClearCommand(object msg)
        {
            var cmdObj = msg as ClearAlarmsCommand;

            if (cmdObj == null)
            {
                return false;
            }

            // A null list clears normal alarms; a non-null list deletes exactly the given events.
            if (cmdObj.AlarmEvents == null)
            {
                PeldevioApplication.InvokeAsynchronous(this.alarmServer.ClearNormalAlarms);
            }
            else
            {
                PeldevioApplication.InvokeAsynchronous(this.alarmServer.DeleteAlarms, cmdObj.AlarmEvents);
            }

            return true;
        }

        private void OnRemotingStatusChanged(DotNetRemoting.StatusMessage msg)
        {
            log.Info(msg);

            var clientId = msg.ID;

            var status = msg.Status;

            // Restarting drops the registration so the client gets a fresh snapshot on
            // reconnection; ConnectionEstablished registers under the lock, and any other status
            // is only logged.
            if (status == DotNetRemoting.status.Restarting)
            {
                UnregisterClient(clientId);
            }
            else if (status == DotNetRemoting.status.ConnectionEstablished)
            {
                lock (this.publishEventsLock)
                {
                    RegisterClient(clientId);
                }
            }
        }

        /// <summary>
        /// Callers hold publishEventsLock. The client is marked only after all five sends return,
        /// so if one throws it stays unregistered and the next broadcast tries the full snapshot
        /// again.
        /// </summary>
        private void RegisterClient(int clientId)
        {
            bool isClientAlreadyRegisterd;

            if (this.registeredClientIds.TryGetValue(clientId, out isClientAlreadyRegisterd) && isClientAlreadyRegisterd)
            {
                return;
            }

            log.DebugFormat("Registering client: {0}", clientId);

            this.GetAlarmGroups(clientId);
            this.SendAcknowledgedAlarmsInfo(clientId);
            this.SendInactiveAlarmsInfo(clientId);
            this.SendActiveAlarmsInfo(clientId);
            this.SendAlarmEvents(clientId);

            this.registeredClientIds[clientId] = true;

            log.DebugFormat("Successfully registered client: {0}", clientId);
        }

        private void UnregisterClient(int clientId)
        {
            lock (this.publishEventsLock)
            {
                this.registeredClientIds.Remove(clientId);
            }

            log.DebugFormat("Unregistered client: {0}", clientId);
        }

        private void OnAlarmServerStateServiceAnyAcknowledged(object sender, ValueChangedEventArgs e)
        {
            // The event arguments are not used; the flag is recomputed from the state service
            // counts before sending.
            SendAcknowledgedAlarmsInfoToAllClients();
        }

        private void OnAlarmServerStateServiceAnyInactive(object sender, ValueChangedEventArgs e)
        {
            SendInactiveAlarmsInfoToAllClients();
        }

        private void OnAlarmServerStateServiceAnyActive(object sender, ValueChangedEventArgs e)
        {
            SendActiveAlarmsInfoToAllClients();
        }

        private void SendAcknowledgedAlarmsInfo(int clientId)
        {
            var command = new AlarmServerStateChangedCommand(AlarmState.Acknowledged, this.IsAnyAlarmAcknowledged);

            SendCommandToClient(clientId, command);
        }

        private void SendInactiveAlarmsInfo(int clientId)
        {
            var command = new AlarmServerStateChangedCommand(AlarmState.InActive, this.IsAnyAlarmInactiveUnacknowledged);

            SendCommandToClient(clientId, command);
        }

        private void SendActiveAlarmsInfo(int clientId)
        {
            var command = new AlarmServerStateChangedCommand(AlarmState.Active, this.IsAnyAlarmActiveUnacknowledged);

            SendCommandToClient(clientId, command);
        }

        private void SendAcknowledgedAlarmsInfoToAllClients()
        {
            var command = new AlarmServerStateChangedCommand(AlarmState.Acknowledged, this.IsAnyAlarmAcknowledged);

            SendCommandToAllClients(command);
        }

        private void SendInactiveAlarmsInfoToAllClients()
        {
            var command = new AlarmServerStateChangedCommand(AlarmState.InActive, this.IsAnyAlarmInactiveUnacknowledged);

            SendCommandToAllClients(command);
        }

        private void SendActiveAlarmsInfoToAllClients()
        {
            var command = new AlarmServerStateChangedCommand(AlarmState.Active, this.IsAnyAlarmActiveUnacknowledged);

            SendCommandToAllClients(command);
        }

        /// <summary>
        /// Under the lock, each connected client not yet registered first gets its snapshot, then
        /// the command goes out once through the server's broadcast Send. Exceptions are logged and
        /// not rethrown, so a failed send does not reach the alarm server's event invocation.
        /// </summary>
        private void SendCommandToAllClients(object command)
        {
            try
            {
                lock (this.publishEventsLock)
                {
                    var clientIds = remotingSyncServer.GetClientsIDs();

                    foreach (var clientId in clientIds)
                    {
                        RegisterClient(clientId);
                    }

                    log.Debug("Sending list of alarm events to all registered clients");
                    remotingSyncServer.Send(command);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error sending command to all client", ex);
            }
        }

        private void SendCommandToClient(int clientId, object command)
        {
            // Sends directly, without the lock and without catching exceptions, so failures reach
            // the caller.
            remotingSyncServer.Send(clientId, command);
        }

        /// <summary>
        /// This overload is chosen over the object one whenever the argument is typed as an
        /// AlarmEventInfo array.
        /// </summary>
        private void SendCommandToClient(int clientId, AlarmEventInfo[] alarmEventInfos)
        {
            this.PublishCommand(alarmEventInfos, a => this.SendCommandToClient(clientId, a));
        }

        private void SendCommandToAllClients(AlarmEventInfo[] alarmEventInfos)
        {
            this.PublishCommand(alarmEventInfos, this.SendCommandToAllClients);
        }

        /// <summary>
        /// A length of 1 is sent as a bare AlarmEventInfo, while any other length, zero included,
        /// is wrapped in AlarmEventsCommand, so clients receive either shape.
        /// </summary>
        private void PublishCommand(AlarmEventInfo[] alarmEventInfos, Action<object> publishCommand)
        {
            var numberOfAlarmEventsToPublish = alarmEventInfos.Length;

            if (numberOfAlarmEventsToPublish == 1)
            {
                publishCommand(alarmEventInfos[0]);

                return;
            }

            log.DebugFormat("Publishing {0} alarm events", numberOfAlarmEventsToPublish);

            var command = new AlarmEventsCommand(alarmEventInfos);

            publishCommand(command);
        }

        #region IRemoteAlarmServer

        /// <summary>
        /// Forwards to the protected virtual Dispose so subclasses can extend shutdown.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        /// <summary>
        /// Forwards to the protected virtual Initialize, which subclasses may override.
        /// </summary>
        void IRemoteAlarmServer.Initialize(int serverPort, int maximumAlarmEventsToDistribute)
        {
            this.Initialize(serverPort, maximumAlarmEventsToDistribute);
        }

        #endregion
    }
}
