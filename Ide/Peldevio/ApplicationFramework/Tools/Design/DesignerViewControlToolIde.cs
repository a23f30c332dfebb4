/*
 * Tool that registers the designer view control service and four feature-access entries, each
 * constructed with false.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Features.DesignerItemBase;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient.Features;

namespace Peldevio.ApplicationFramework.Tools.Design
{
	[PeldevioTool]
	public sealed class DesignerViewControlToolIde : ToolBaseIde
	{
		protected override void RegisterServices()
		{
			base.RegisterServices();
            // One instance is registered, so every caller of ReplaceSetButtonStatesAction through
            // the container competes for the same identifiers and priorities.
            RegisterService<IDesignerViewControlService>(new DesignerViewControlService());
        }

		protected override void RegisterFeatureAccess()
		{
			base.RegisterFeatureAccess();
            RegisterFeatureAccess(new ControllersPublicColumnFeature(false));
            RegisterFeatureAccess(new TagsPublicColumnFeature(false));
            RegisterFeatureAccess(new ExportOnlyExtensionTagsFeature(false));
            RegisterFeatureAccess(new UseOnlyDefaultNamesForTagsFeature(false));
        }
	}
}
