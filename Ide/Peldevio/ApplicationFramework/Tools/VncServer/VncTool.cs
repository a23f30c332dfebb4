/*
 * Registers feature access for the VNC tool, but only outside the VNext brand. There it adds the
 * base registrations plus the multiple-VNC-connection feature; under VNext it registers nothing.
 */
namespace Peldevio.ApplicationFramework.Tools.VncServer
{
    using Core.Api.DI;
    using Core.Api.Feature;

    using ApplicationFramework.Common;
    using ApplicationFramework.Common.Runtime;
    using ApplicationFramework.Common.Tools;

    [PeldevioTool]
    public class VncTool : ToolBaseIde
    {
        protected override void RegisterFeatureAccess()
        {
            if (!VNextBrandExtension.IsVNextBrand)
            {
                base.RegisterFeatureAccess();
                RegisterFeatureAccess(new MultipleVncConnectionFeature());
            }
        }
    }
}
