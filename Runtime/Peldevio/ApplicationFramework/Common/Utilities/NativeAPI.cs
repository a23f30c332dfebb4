using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Implements the functionality of the NativeAPI interface.
    /// </summary>
    [CopyToOutput("graphicspc.dll")]
    [PlatformFactoryUsage(TargetPlatform.All)]
    [PlatformFactory(typeof(NativeAPI), typeof(INativeAPI))]
    public class NativeAPI : NativeAPIWinForms
    {
        #region OVERRIDES

        /// <summary>
        /// Sets the rendering mode to Software only.
        /// </summary>
        protected override void SetRenderingMode()
        {
            // WPF draws this process with the CPU only. The setting is process-wide and applies to
            // every window, including ones already open.
            RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
            // Theme support is enabled after the render mode, so themed controls still draw
            // through the software pipeline.
            SetThemeAppProperties(ThemeAppProperties.ThemeAware);
        }
        #endregion
    }
}
