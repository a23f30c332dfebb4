/*
 * Shared strings for the alarm viewer's labels and log messages.
 */
namespace Peldevio.ApplicationFramework.Controls.Alarm
{
    public static class AlarmViewerConstants
    {
        public const string NoneSelected = "<none selected>";

        public const string Enable = "Enable";

        public const string Disable = "Disable";

        /// <summary>
        /// {0} and {1} are composite format placeholders.
        /// </summary>
        public const string AlarmViewerAcknowledgeSelectedLogMessage = "Acknowledge Alarm {0}";

        public const string AlarmViewerToggleIsEnabledLogMessage = "{0} alarm item(s): {1}";
    }
}
