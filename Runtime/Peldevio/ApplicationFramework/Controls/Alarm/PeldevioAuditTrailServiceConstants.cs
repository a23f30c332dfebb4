using Peldevio.ApplicationFramework.Interfaces.Constants;

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
    /// <summary>
    /// Action names the alarm viewer logs in the audit trail. They are the names the actions
    /// carry elsewhere (<see cref="ActionConstants"/>), so the audit trail's list of suppressed
    /// actions matches them.
    /// </summary>
    internal static class PeldevioAuditTrailServiceConstants
    {
        public const string Component = "Component: ";
        public const string AcknowledgeAll = ActionConstants.AlarmViewerAcknowledgeAllActionName;
        public const string AcknowledgeSelected = ActionConstants.AlarmViewerAcknowledgeSelectedActionName;
        public const string AcknowledgeVisible = "Acknowledge Visible Alarms";
        public const string Clear = ActionConstants.AlarmViewerClearActionName;
        public const string ClearVisible = "Clear Visible Alarms";
        public const string Filter = ActionConstants.AlarmViewerFilterActionName;
        public const string Info = ActionConstants.AlarmViewerInfoActionName;
        public const string Pause = ActionConstants.AlarmViewerPauseActionName;
        public const string ToggleIsEnabled = ActionConstants.AlarmViewerToggleIsEnabledActionName;
        public const string ManageAlarms = ActionConstants.AlarmViewerManageActionName;
    }

    /// <summary>
    /// Texts of the alarm viewer's audit trail entries.
    /// </summary>
    internal static class PeldevioAuditTrailServiceStrings
    {
        /// <summary>{0}: the selected alarm's name.</summary>
        public const string ContextMenuAdvancedItemText = "Alarm: {0}";
        public const string Unknown = "Unknown";
        /// <summary>{0}: Enabled or Disabled; {1}: the alarm's name.</summary>
        public const string AlarmDescriptionWithState = "{1}: {0}";
        public const string Enabled = "Enabled";
        public const string Disabled = "Disabled";
    }
}
