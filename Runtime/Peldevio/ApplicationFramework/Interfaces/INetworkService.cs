using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The network of the panel: reachability of hosts and the panel's own addresses.
    /// </summary>
    public interface INetworkService
    {
        /// <summary>
        /// The IP settings dialog of older panels.
        /// </summary>
        [Obsolete]
        void LegacyShowIpSettings();

        bool Ping(string address, int timeout);

        IList<string> GetCurrentOperationalIpAddresses();

        event EventHandler<EventArgs> OnNetworkChange;
    }
}
