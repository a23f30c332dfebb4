namespace Peldevio.ApplicationFramework.Controls.Alarm
{
    using System.Windows;

    public partial class AlarmViewerFX
    {
        /// <summary>
        /// The Manage and enable/disable buttons never show while the viewer points at a remote
        /// server, which refuses both operations.
        /// </summary>
        private static object ButtonIsVisibleCoerceValue(DependencyObject sender, object baseValue)
        {
            var self = (AlarmViewerFX)sender;
            if (!string.IsNullOrEmpty(self.ServerAddress))
            {
                return false;
            }

            return baseValue;
        }
    }
}
