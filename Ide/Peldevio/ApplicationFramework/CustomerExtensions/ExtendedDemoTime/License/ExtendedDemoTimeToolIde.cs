/*
 * Registers the ExtendedDemoTime feature after the base registration; it adds no services or
 * runtime tools.
 */
using Core.Api.DI;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ExtendedDemoTime.License
{
    [PeldevioTool]
    public class ExtendedDemoTimeToolIde : ToolBaseIde
    {
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new ExtendedDemoTimeFeature());
        }
    }
}
