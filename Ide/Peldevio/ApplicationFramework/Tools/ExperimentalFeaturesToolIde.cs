/*
 * Adds the experimental panels feature to the feature access this IDE tool registers, after
 * whatever the base tool registers.
 */
using Core.Api.DI;

using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools
{
    [PeldevioTool]
    internal sealed class ExperimentalFeaturesToolIde : ToolBaseIde
    {
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();

            RegisterFeatureAccess(new ExperimentalPanelsFeature());
        }
    }
}
