using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The panel's network: its operational IP addresses and word when they change.
    /// </summary>
    public interface INetworkService
    {
        /// <summary>
        /// Shows the operating system's IP settings.
        /// </summary>
        void LegacyShowIpSettings();

        bool Ping(string address, int timeout);

        IList<string> GetCurrentOperationalIpAddresses();

        /// <summary>
        /// Raised when the operational IP addresses have changed.
        /// </summary>
        event EventHandler<EventArgs> OnNetworkChange;
    }
}
