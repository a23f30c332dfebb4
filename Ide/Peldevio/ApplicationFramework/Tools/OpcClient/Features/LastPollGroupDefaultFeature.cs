using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Features
{
    /// <summary>
    /// When on, a new tag takes the last poll group as its default; off unless enabled.
    /// </summary>
    public class LastPollGroupDefaultFeature : Feature
    {
        public LastPollGroupDefaultFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
