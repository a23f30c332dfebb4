/*
 * Registers a Syvivex needle renderer with the needle appearance service during service
 * registration, and declares a dependency on NeedleAppearanceToolCF through its attribute.
 */
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.Controls.CircularMeter;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.Syvivex
{
    [DependentUponAttribute (new [] {
        typeof (NeedleAppearanceToolCF)
    })]
    public class SyvivexNeedleAppearanceRuntimeTool : ToolBase
    {
        #region ToolBase

        protected override void RegisterServices ()
        {
            base.RegisterServices ();

            // Runs after the base registration, and creates a new renderer instance each time this
            // method is called.
            GetService<INeedleAppearanceServiceCF> ().RegisterNeedleRenderer (new SyvivexNeedleRendererCF ());
        }

        #endregion // ToolBase
    }
}
