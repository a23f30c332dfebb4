using Core.Api.Feature;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Features;
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Features
{
    /// <summary>
    /// Allows toggling the active state for controllers in target.
    /// </summary>
    public class ChangeActiveControllersActionFeature : Feature, IChangeActiveControllersActionFeature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeActiveControllersActionFeature"/> class.
        /// </summary>
        public ChangeActiveControllersActionFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
