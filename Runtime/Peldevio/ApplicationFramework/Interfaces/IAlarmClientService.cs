using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A service that creates alarm clients
    /// </summary>
    public interface IAlarmClientService : IDisposable
    {
        /// <summary>
        /// Gets an alarm client connected to the given server
        /// </summary>
        /// <param name="server">the server to connect to</param>
        IAlarmClient GetClient(string server);
    }
}
