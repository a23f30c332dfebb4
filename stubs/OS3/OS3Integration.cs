// Stands in for the panel operating system's integration: there is no panel OS here, so its system settings application is not started; the request is logged.
using log4net;

namespace Peldevio.ApplicationFramework.Common.OS3
{
    /// <summary>
    /// Calls into the panel's operating system.
    /// </summary>
    public static class OS3Integration
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(OS3Integration));

        /// <summary>
        /// Asks the operating system to show its system settings, opened at
        /// <paramref name="initialPageName"/>.
        /// </summary>
        public static void ShowSystemSettings(string initialPageName, string arguments)
        {
            Log.InfoFormat("No panel operating system: its system settings ({0}) are not shown.", initialPageName);
        }
    }
}
