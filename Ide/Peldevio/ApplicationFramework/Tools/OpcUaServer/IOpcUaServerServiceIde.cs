using System;
using Peldevio.ApplicationFramework.Interfaces.OpcUaServer;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    /// <summary>
    /// IDE-side view of the project's OPC UA server.
    /// </summary>
    public interface IOpcUaServerServiceIde
    {
        bool IsOpcUaServerEnabledInProject();

        /// <summary>
        /// Returns null when the project has no server root component.
        /// </summary>
        IOpcUaServerRootComponent GetOpcUaServerRootComponentOrNull();

        /// <summary>
        /// Recomputes the server state; it may raise ServerActivated or ServerDeactivated.
        /// </summary>
        void UpdateServerState();

        /// <summary>
        /// OPC UA server configuration got invalidated.
        /// </summary>
        event EventHandler ServerDeactivated;

        /// <summary>
        /// OPC UA server configuration got validated.
        /// </summary>
        event EventHandler ServerActivated;
    }
}
