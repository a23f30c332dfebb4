/*
 * Registers access to the feature for reactivating deprecated chart types, together with the base
 * registrations, only when the vNext brand is not active; under that brand this tool registers
 * nothing.
 */
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.Tools;
using Core.Api.Feature;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.Chart
{
    [Export(typeof(ITool))]
    internal class ChartFeaturesTool : ToolBaseIde
    {
        protected override void RegisterFeatureAccess()
        {
            if (!VNextBrandExtension.IsVNextBrand)
            {
                RegisterFeatureAccess(new ReactivateDeprecatedChartTypesFeatureIde());
                base.RegisterFeatureAccess();
            }
        }
    }
}
