/*
 * Hooks a thruster needle renderer into the needle appearance service when this tool registers its
 * services, so meters can draw needles named "Thruster".
 */
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Tools.Controls.CircularMeter;

namespace Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.ThrusterNeedle
{
    [DependentUponAttribute(typeof(NeedleAppearanceToolCF))]
    public class ThrusterNeedleAppearanceRuntimeTool : ToolBase
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // A new renderer instance is created on each call to this method.
            this.GetService<INeedleAppearanceServiceCF>().RegisterNeedleRenderer(new ThrusterNeedleRendererCF());
        }
    }
}
