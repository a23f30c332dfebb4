using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Interfaces.Features;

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
        [Action(Name = ActionConstants.ShowIpSettingsResourceKey, ActionName = ActionConstants.ShowIpSettingsActionName,
            FeatureType = typeof(IIpSettingsActionFeature), ReferenceType = ReferenceType.Service)]
        [Obsolete]
        void LegacyShowIpSettings();

        bool Ping(string address, int timeout);

        IList<string> GetCurrentOperationalIpAddresses();

        event EventHandler<EventArgs> OnNetworkChange;
    }
}
