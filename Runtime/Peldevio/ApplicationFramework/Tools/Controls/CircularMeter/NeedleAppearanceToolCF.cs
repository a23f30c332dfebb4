/*
 * Builds the circular-meter needle appearance service, adds the default needle renderer to it, and
 * then registers it. Because of this order, the service already holds that renderer when it is
 * published.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Tools.Controls.CircularMeter
{

    [PeldevioTool]
    public class NeedleAppearanceToolCF : ToolBase
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            INeedleAppearanceServiceCF needleAppearanceService = new NeedleAppearanceServiceCF();

            needleAppearanceService.RegisterNeedleRenderer(new DefaultNeedleRendererCF());

            // The explicit type argument registers the service under INeedleAppearanceServiceCF
            // rather than under its concrete class.
            RegisterService<INeedleAppearanceServiceCF>(needleAppearanceService);

        }
    }
}
