/*
 * On initialisation, copies the project's graphics quality setting into the drawing library's
 * global GraphicsQualityMode, after base initialisation has run.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;
using Resco.Core.Drawing;
using Peldevio.ApplicationFramework.Common.Runtime;

namespace Peldevio.ApplicationFramework.Tools.Talrabex
{
    [PeldevioTool]
    public class TalrabexTool : ToolBase
    {
        protected override void Init()
        {
            base.Init();
			// Assigns a static, process-wide setting that affects all drawing done through
			// GraphicsExtensions.
			GraphicsExtensions.GraphicsQualityMode = GlobalsBase.Instance.ProjectSettings.GraphicsQualityMode;
        }
    }
}
