using System.Drawing;
using log4net;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    /// <summary>
    /// Checks, once the screens are up, that the display holds the project's main screen size, and
    /// logs when it does not.
    /// </summary>
    internal sealed class ScreenResolutionValidationWorkerCf
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ScreenResolutionValidationWorkerCf));

        public void Run()
        {
            ISettings settings = GlobalsBase.Instance;
            if (settings == null)
            {
                return;
            }

            Size required = settings.ProjectSettings.MainScreenSize;
            Rectangle display = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            if (display.Width < required.Width || display.Height < required.Height)
            {
                Log.WarnFormat("The display ({0} x {1}) is smaller than the project's main screen ({2} x {3}).", display.Width, display.Height, required.Width, required.Height);
            }
        }
    }
}
