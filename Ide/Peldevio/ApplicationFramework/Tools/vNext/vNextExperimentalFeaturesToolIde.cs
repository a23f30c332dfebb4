using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.vNext
{
    /// <summary>
    /// A simple tool that only used to add an experimental feature to <see cref="FeaturesAccessTool.FeaturesAccessWindow"/>.
    /// </summary>
    [PeldevioTool]
    internal sealed class vNextExperimentalFeaturesToolIde : ToolBaseIde
    {
        /// <summary>
        /// Registers the experimental panels feature access.
        /// </summary>
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            // This tool exists only to list the experimental feature in the features access
            // window.
            RegisterFeatureAccess( new ExperimentalPanelsFeature() );
        }
    }
}
