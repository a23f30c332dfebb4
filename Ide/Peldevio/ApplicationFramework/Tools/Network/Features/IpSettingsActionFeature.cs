/*
 * Feature for IP settings actions. Only the enabled state is chosen by the caller, while the first
 * base argument is always false.
 */
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces.Features;

namespace Peldevio.ApplicationFramework.Tools.Network.Features
{
    public class IpSettingsActionFeature : Feature, IIpSettingsActionFeature
    {
        public IpSettingsActionFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
