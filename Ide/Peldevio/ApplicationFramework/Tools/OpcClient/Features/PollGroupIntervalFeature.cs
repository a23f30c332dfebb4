/*
 * Feature switch known by its type, enabled per the constructor argument; the base always receives
 * false first.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Features
{
    public class PollGroupIntervalFeature : Feature
    {
        public PollGroupIntervalFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
