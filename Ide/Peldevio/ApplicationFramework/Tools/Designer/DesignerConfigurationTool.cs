/*
 * Registers designer feature-access entries on top of the base tool's own: the two
 * default-designer-item features are created with false and the import feature with true.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;
using Core.Api.Feature;
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Tools.Designer
{
    [PeldevioTool]
    public sealed class DesignerConfigurationTool : ToolBaseIde
    {
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new DisableDefaultDesignerItemsFeature(false));
            RegisterFeatureAccess(new AlternateNameDefaultDesignerItemsFeature(false));

            // Its argument differs from the two features above it.
            RegisterFeatureAccess(new ImportDesignersFeature(true));
        }
    }
}
