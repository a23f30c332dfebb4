using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using System.Linq;
using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.Help
{
    /// <summary>
    /// This class helps searching the Active Window.
    /// This is needed to get the parent window for the F1 help.
    /// </summary>
    public class WindowHelper
    {
        /// <summary>
        /// Static, so the service from the most recently constructed instance is shared by all
        /// instances.
        /// </summary>
        private static IWindowService windowService;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowHelper"/> class.
        /// </summary>
        /// <param name="windowService">Window service.</param>
        public WindowHelper(IWindowService windowService)
        {
            WindowHelper.windowService = windowService;
        }

        /// <summary>
        /// Returns the Active Window.
        /// Some Controls doesn't have WPF but only Winforms Controls.
        /// This controls are using this.Parent or this.ParentForm and compare it to WPF Window.
        /// In this case they never reaching the Active Window condition and that why we using this method.
        /// </summary>
        /// <returns>The main-window if it's located in the current thread.</returns>
        public Window GetActiveWindow()
        {
            if (windowService?.MainWindow == null)
            {
                return null;
            }

            // OwnedWindows and IsActive are read on the UI thread. Calls from other threads are
            // marshalled there synchronously.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                return Application.Current.Dispatcher.Invoke(() => GetActiveWindow());
            }

            if (windowService.MainWindow.OwnedWindows.Count != 0)
            {
                // When owned windows exist, this returns null if none of them is active, even if
                // the main window is.
                return windowService.MainWindow.OwnedWindows.OfType<Window>().FirstOrDefault(x => x.IsActive);
            }

            return windowService.MainWindow;
        }
    }
}
