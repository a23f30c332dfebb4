using System;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface defines the functions residing on the RealtimeApp
    /// and used by the remote alarming system. This allows for a 
    /// seperation between the network server/client pair in common
    /// and the RealtimeApp.
    /// </summary>
    public interface IRemoteAlarmServerStateService
    {
        /// <summary>
        /// Alarm state changed on alarm server side. Acknowledge command is received. Forward it to the remote client.
        /// </summary>
        /// <param name="serverId"></param>
        /// <param name="alarmState"></param>
        /// <param name="isStateActive"></param>
        void UpdateState(string serverId, AlarmState alarmState, bool isStateActive);

        /// <summary>
        /// Sets the status of the connection between server and client.
        /// </summary>
        void UpdateConnectionStatus(string serverId, ConnectionStatus connectionStatus, string message);

        /// <summary>
        /// This event is raised when the connection status of the network client changes.
        /// </summary>
        event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged;
    }
}
