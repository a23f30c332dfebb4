/*
 * Configures the text library tool: each override runs its base step first, then adds a group-name
 * reference rebinder to the cross-reference rebinder service, sets the tool name, and registers
 * the group public/private feature access.
 */
using Core.Api.CrossReference;
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.CrossReference.Rebinder;
using Peldevio.ApplicationFramework.Tools.MessageLibrary.Features;

namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
    /// <summary>
    /// Our Text library tool.
    /// </summary>
    [PeldevioTool]
    public class TextLibraryTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // The rebinder is added in a callback that receives the service instance, instead of
            // resolving the service here.
            InterceptLazyServiceCreated<ICrossReferenceRebinderService>(
                rebinderService => rebinderService.AddRebinder(new TextLibraryGroupNameReferenceBinder()));
        }

        protected override void Init()
        {
            base.Init();
            // Set after base.Init, so this name replaces any name the base assigned.
            Name = @"TextLibraryTool";
        }

        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();

            RegisterFeatureAccess(
                new TextLibraryGroupPublicPrivateFeature(false));
        }
    }
}
