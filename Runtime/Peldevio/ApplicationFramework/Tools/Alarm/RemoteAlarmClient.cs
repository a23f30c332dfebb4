/*
 * Mirrors a remote alarm server's events and groups into the local alarm list, and reports that
 * server's connection and alarm state to a shared state service keyed by the server address. The
 * constructor configures and connects a sync remoting client. Incoming objects are routed by type
 * through a chain of handlers, each of which claims the object by returning true. Clear and
 * acknowledge requests are only sent as commands. The local list changes only when the server
 * pushes events, deletions or groups back.
 */
using Core.Api.Service;
using DotNetRemoting;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Alarm.Remoting;
using Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Commands;
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    public class RemoteAlarmClient : AlarmClientBase, IRemoteAlarmClient
    {
        private static readonly ILog log = log4net.LogManager.GetLogger(typeof(RemoteAlarmClient));

        private readonly IRemoteAlarmServerStateService remoteAlarmServerStateService;

        /// <summary>
        /// Cache of brushes, one per color, so all events sharing a group color reuse the same
        /// brush instance instead of allocating one per update.
        /// </summary>
        private readonly Dictionary<Color, SolidBrush> brushesByColor;
        /// <summary>
        /// Holds the server address, which is the key passed to every state service update for this
        /// client.
        /// </summary>
        private readonly string _commandComponentName;
        private readonly object _connectionLockObject;

        private int _loginPort;
        /// <summary>
        /// Upper bound on retained events; both the batch handler and the single-insert path trim
        /// to it.
        /// </summary>
        protected virtual int MaximumAlarmEvents { get; set; }

        private IPeldevioSyncClient remotingClient;

        /// <summary>
        /// Takes the state service from the service container and forwards to the full constructor.
        /// </summary>
        public RemoteAlarmClient(string address, int port, int maximumAlarmEvents, IPeldevioSyncClient syncClient)
            : this(address, port, maximumAlarmEvents, syncClient, ServiceContainerCF.GetServiceSafe<IRemoteAlarmServerStateService>())
        {
        }

        public RemoteAlarmClient(string address, int port, int maximumAlarmEvents, IPeldevioSyncClient syncClient, IRemoteAlarmServerStateService remoteAlarmServerStateService)
        {
            this.remoteAlarmServerStateService = remoteAlarmServerStateService;
            _connectionLockObject = new object();
            _commandComponentName = address;
            _loginPort = port;
            MaximumAlarmEvents = maximumAlarmEvents;
            brushesByColor = new Dictionary<Color, SolidBrush>();

            remotingClient = syncClient;
            remotingClient.RegisterLicenseCode("LICENSE_CODE_PLACEHOLDER");

            // The login port and address are set through the client's indexer before Connect,
            // which must come after them.
            remotingClient[DotNetRemoting.Properties.Resources.LoginPortName] = port;
            remotingClient[StringResolver.Resolve("", 62706)] = address;

            remotingClient.KeepConnectionAliveTime = 0;
            // Reconnects every 10000 ms, up to 5000 attempts, with keep-alive set to 0.
            remotingClient.TimeBetweenReconnectAttempsMs = 10000;
            remotingClient.AutoReconnect = true;
            remotingClient.MaxReconnectionAttemps = 5000;

            // Handlers are attached before Connect so status and data raised by the first
            // connection attempt reach them.
            remotingClient.DataReceivedHandler += RemotingClientDataReceivedEventHandler;
            remotingClient.StatusHandler += RemotingClientStatusEventHandler;

            // Reports the server as Disconnected up front, so the state service shows that status
            // until a status event says otherwise.
            RemotingClient_Disconnected();

            remotingClient.Connect();
        }

        /// <summary>
        /// Explicit interface member forwarding to the virtual property, so a subclass override
        /// also applies through the interface.
        /// </summary>
        int IRemoteAlarmClient.MaximumAlarmEvents
        {
            get { return MaximumAlarmEvents; }
            set { MaximumAlarmEvents = value; }
        }

        private IRemoteAlarmServerStateService RemoteAlarmServerStateService
        {
            get { return remoteAlarmServerStateService; }
        }

        protected override void Clear()
        {
            remotingClient.Send(new ClearAlarmsCommand());
        }

        protected override void Clear(IList<IAlarmEventLight> alarmEvents)
        {
            // Sends only the ids; removal of the local entries happens when the server answers
            // with a deletion command.
            Guid[] ids = alarmEvents.Select(a => a.Id).ToArray();
            remotingClient.Send(new ClearAlarmsCommand(ids));
        }

        protected override void Acknowledge()
        {
            string username = GetCurrentUsername();
            remotingClient.Send(new AcknowledgeAlarmsCommand(username));
        }

        protected override void Acknowledge(Guid id)
        {
            string username = GetCurrentUsername();
            remotingClient.Send(new AcknowledgeAlarmsCommand(id, username));
        }

        /// <summary>
        /// A disconnected status first resets all three alarm states to inactive for this server
        /// and then reports Disconnected. The establishingConnectionInProgress status is reported
        /// as Connected. Every other status is only logged.
        /// </summary>
        private void RemotingClientStatusEventHandler(StatusMessage message)
        {
            log.Info(message);
            DotNetRemoting.status status = message.Status;

            if (status == DotNetRemoting.status.disconnected)
            {
                RemotingClientConnectionLostEventHandler();
                RemotingClient_Disconnected();
                return;
            }

            if (status == DotNetRemoting.status.establishingConnectionInProgress)
            {
                RemotingClient_Reconnected();
            }
        }

        private void RemotingClientConnectionLostEventHandler()
        {
            RemoteAlarmServerStateService.UpdateState(_commandComponentName, AlarmState.Active, false);
            RemoteAlarmServerStateService.UpdateState(_commandComponentName, AlarmState.Acknowledged, false);
            RemoteAlarmServerStateService.UpdateState(_commandComponentName, AlarmState.Inactive, false);
        }

        /// <summary>
        /// Tries the handlers in a fixed order and stops at the first one that recognises the
        /// object's type. Objects matched by none of them are dropped silently.
        /// </summary>
        void RemotingClientDataReceivedEventHandler(object data)
        {
            if (HandleAlarmEvent(data))
                return;

            if (HandleAlarmEvents(data))
                return;

            if (HandleState(data))
                return;

            if (HandleAlarmGroups(data))
                return;

            HandleUnknownData(data);
        }

        /// <summary>
        /// Removes each locally known event named in a deletion command and raises one change
        /// notification for the whole batch.
        /// </summary>
        private bool HandleUnknownData(object data)
        {
            var alarmEventsDeleted = data as AlarmEventsDeletedCommand;
            if (alarmEventsDeleted == null)
                return false;

            foreach (var alarmEvent in GetAlarms(alarmEventsDeleted.AlarmEventIds))
            {
                RemoveAlarm(alarmEvent);
            }

            FireAlarmEventsChanged();

            return true;
        }

        private bool HandleState(object data)
        {
            var alarmCommand = data as AlarmServerStateChangedCommand;
            if (alarmCommand == null)
                return false;

            RemoteAlarmServerStateService.UpdateState(_commandComponentName, alarmCommand.AlarmState, alarmCommand.IsStateActive);

            return true;
        }

        private bool HandleAlarmGroups(object data)
        {
            var alarmGroups = data as AlarmGroupInfo[];

            if (alarmGroups != null)
            {
                log.DebugFormat(TextsCF.MsgReceiveNewAlarmGroups, alarmGroups.Length);

                // Events are cleared before the groups are replaced because each event is tied to
                // a group by name and takes its colors from it.
                ClearAlarmEvents();
                AlarmGroups.Clear();

                foreach (AlarmGroupInfo info in alarmGroups)
                {
                    AlarmGroups.Add(info);
                }

                FireAlarmGroupsChanged();

                return true;
            }

            return false;
        }

        private bool HandleAlarmEvent(object data)
        {
            var connectableAlarmInfo = data as AlarmEventInfo;
            if (connectableAlarmInfo == null)
                return false;

            HandleAlarmEventInfo(connectableAlarmInfo);

            FireAlarmEventsChanged();

            return true;
        }

        /// <summary>
        /// A null event array counts as unhandled, so the object falls through to the remaining
        /// handlers.
        /// </summary>
        private bool HandleAlarmEvents(object data)
        {
            var alarmEventsCommand = data as AlarmEventsCommand;
            if (alarmEventsCommand == null)
                return false;

            AlarmEventInfo[] alarmEventInfos = alarmEventsCommand.AlarmEvents;

            if (alarmEventInfos == null)
                return false;

            log.DebugFormat(TextsCF.AlarmEvent_Debug_NewAlarmEvents, alarmEventInfos.Length);

            // Handles at most MaximumAlarmEvents entries, walking backwards because each new event
            // is inserted at index 0. With a limit of 100 and 150 entries, indices 99 down to 0
            // are processed. Entry 0 ends up on top, and entries 100 to 149 are ignored.
            for (int i = Math.Min(MaximumAlarmEvents, alarmEventInfos.Length) - 1; i >= 0; i--)
            {
                HandleAlarmEventInfo(alarmEventInfos[i]);
            }

            FireAlarmEventsChanged();

            return true;
        }

        /// <summary>
        /// Events whose group name matches no known group are logged and discarded. Known ids are
        /// updated in place with fresh text, times, state, count and state-dependent brushes.
        /// Unknown ids are created and inserted at the top.
        /// </summary>
        private void HandleAlarmEventInfo(AlarmEventInfo alarmEventInfo)
        {
            IAlarmGroupInfo alarmGroupInfo = AlarmGroups.FirstOrDefault(a => a.Name == alarmEventInfo.AlarmGroupName);

            if (alarmGroupInfo == null)
            {
                log.Warn(@"Alarm received with unknown alarm group");
                return;
            }

            SolidBrush backBrush = GetOrCreateSolidBrush(alarmGroupInfo.GetBackColor(alarmEventInfo.State));
            SolidBrush foreBrush = GetOrCreateSolidBrush(alarmGroupInfo.GetForeColor(alarmEventInfo.State));
            IAlarmEventLight lightEvent = GetAlarm(alarmEventInfo.Id);

            if (lightEvent == null)
            {
                lightEvent = CreateAlarmEventLight(alarmEventInfo, alarmGroupInfo, backBrush, foreBrush);

                InsertToAlarmEvents(0, lightEvent);

                // After an insert pushes the count one past the limit, the entry at index
                // MaximumAlarmEvents is removed, which is the last one. With a limit of 3, the
                // fourth entry at index 3 goes.
                if (AlarmEventsCount > MaximumAlarmEvents)
                {
                    RemoveFromAlarmEvents(MaximumAlarmEvents);
                }

                return;
            }

            lightEvent.DisplayText = alarmEventInfo.Text;
            lightEvent.SortIndex = alarmEventInfo.SortIndex;
            lightEvent.AcknowledgeTime = alarmEventInfo.AcknowledgeTime;
            lightEvent.ActiveTime = alarmEventInfo.ActiveTime;
            lightEvent.Count = alarmEventInfo.Count;
            lightEvent.InActiveTime = alarmEventInfo.InActiveTime;
            lightEvent.State = alarmEventInfo.State;
            lightEvent.NormalTime = alarmEventInfo.NormalTime;
            lightEvent.ForeBrush = foreBrush;
            lightEvent.BackBrush = backBrush;
        }

        /// <summary>
        /// Returns the cached brush for a color, creating and storing one on first request.
        /// </summary>
        private SolidBrush GetOrCreateSolidBrush(Color color)
        {
            SolidBrush solidBrush;

            if (brushesByColor.TryGetValue(color, out solidBrush))
            {
                return solidBrush;
            }

            solidBrush = new SolidBrush(color);
            brushesByColor.Add(color, solidBrush);

            return solidBrush;
        }

        private IAlarmEventLight CreateAlarmEventLight(AlarmEventInfo alarmEventInfo, IAlarmGroupInfo alarmGroupInfo, SolidBrush backBrush, SolidBrush foreBrush)
        {
            return new AlarmEventLight(
                alarmEventInfo.Id,
                alarmEventInfo.AlarmItemDisplayName,
                alarmEventInfo.Text,
                alarmEventInfo.State,
                alarmEventInfo.AcknowledgeTime,
                alarmEventInfo.InActiveTime,
                alarmEventInfo.NormalTime,
                alarmEventInfo.ActiveTime,
                alarmGroupInfo.Name,
                alarmGroupInfo.Text,
                backBrush,
                foreBrush,
                alarmEventInfo.Count,
                alarmEventInfo.SortIndex);
        }

        private void RemotingClient_Reconnected()
        {
            RemoteAlarmServerStateService.UpdateConnectionStatus(_commandComponentName, ConnectionStatus.Connected, string.Empty);
        }

        private void RemotingClient_Disconnected()
        {
            RemoteAlarmServerStateService.UpdateConnectionStatus(_commandComponentName, ConnectionStatus.Disconnected, TextsCF.RemoteAlarmServerDisconnected);
        }

        /// <summary>
        /// Falls back to an empty user name when no security service is registered, so acknowledge
        /// commands are still sent.
        /// </summary>
        private string GetCurrentUsername()
        {
            ISecurityServiceCF securityService = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
            return securityService == null
                ? string.Empty
                : securityService.CurrentUser;
        }

        /// <summary>
        /// Disconnects before disposing the remoting client and nulls it, so a second Dispose skips
        /// straight to the base cleanup.
        /// </summary>
        protected override void Dispose()
        {
            if (remotingClient != null)
            {
                remotingClient.Disconnect();
                remotingClient.Dispose();
                remotingClient = null;
            }

            base.Dispose();
        }
    }
}
