/*
 * Holds string constants for UI event names, for actions and their groups, and for database action
 * fields. Most actions come as a pair: an ActionName value in readable text with spaces, and an
 * ActionResourceKey value in a compact identifier form. The two are separate strings, and neither
 * is computed from the other. Group names tie actions into sets, and every group value ends in
 * ActionGroup. Because each member is const, the compiler copies its value into every calling
 * assembly, so a changed value only reaches callers after they are rebuilt.
 */
namespace Peldevio.ApplicationFramework.Interfaces.Constants
{
    /// <summary>
    /// Has only const members, so it is used through its name; an instance would carry no state.
    /// </summary>
    public class ActionConstants
    {
        /// <summary>
        /// Gives a namespace as plain text rather than as a type reference, so the compiler neither
        /// checks that the namespace exists nor follows a rename of it.
        /// </summary>
        public const string GlobalsNamespace = "Peldevio.ApplicationFramework.Generated.Globals";

        #region Events

        /// <summary>
        /// Values are bare event names with no Event suffix, so code that compares them with
        /// ordinary string equality must use the same casing, such as Click and not click.
        /// </summary>
        public const string ClickEvent = "Click";
        public const string MouseUpEvent = "MouseUp";  
        public const string MouseDownEvent = "MouseDown";
        /// <summary>
        /// The Preview variants are distinct strings from MouseUp and MouseDown, so a comparison
        /// against MouseUpEvent does not match PreviewMouseUp.
        /// </summary>
        public const string PreviewMouseUpEvent = "PreviewMouseUp";
        public const string PreviewMouseDownEvent = "PreviewMouseDown";
        public const string KeyDownEvent = "KeyDown";
        public const string KeyUpEvent = "KeyUp";
        public const string ClosedEvent = "Closed";
        public const string OpenedEvent = "Opened";
        public const string CreatedEvent = "Created";
        public const string ActivatedEvent = "Activated";
        public const string DeactivatedEvent = "Deactivated";
        #endregion

        #region ActionNames

        #region Alarms

        /// <summary>
        /// Alarm actions are single identifiers with no paired readable name or resource key,
        /// unlike the sections that follow.
        /// </summary>
        public const string AlarmActiveAction = "AlarmActive";
        public const string AlarmAcknowledgeAction = "AlarmAcknowledge";
        public const string AlarmInactiveAction = "AlarmInactive";
        public const string AlarmEventInfoRequestedAction = "AlarmEventInfoRequested";
        #endregion

        #region ActionItem

        /// <summary>
        /// The value is only Selected and lacks the ActionItem prefix of its constant name, so
        /// match against the constant, not a string built from the member name.
        /// </summary>
        public const string ActionItemSelectedAction = "Selected";

        #endregion

        #region AlarmViewer

        /// <summary>
        /// Group name for the alarm viewer actions below, each of which pairs a readable name with
        /// an identifier-style resource key.
        /// </summary>
        public const string AlarmViewerActionGroupName = "AlarmViewerActionGroup";

        public const string AlarmViewerAcknowledgeAllActionName = "Acknowledge All Alarms";
        public const string AlarmViewerAcknowledgeAllActionResourceKey = "AlarmViewerAcknowledgeAllAlarms";

        public const string AlarmViewerAcknowledgeSelectedActionName = "Acknowledge Selected Alarm";
        public const string AlarmViewerAcknowledgeSelectedActionResourceKey = "AlarmViewerAcknowledgeSelectedAlarm";

        public const string AlarmViewerClearActionName = "Clear All Alarms";
        public const string AlarmViewerClearActionResourceKey = "AlarmViewerClearAlarms";

        public const string AlarmViewerFilterActionName = "Filter Alarms";
        public const string AlarmViewerFilterActionResourceKey = "AlarmViewerFilterAlarms";

        public const string AlarmViewerInfoActionName = "Alarm Info";
        public const string AlarmViewerInfoActionResourceKey = "AlarmViewerAlarmInfo";

        public const string AlarmViewerPauseActionName = "Pause Viewer";
        public const string AlarmViewerPauseActionResourceKey = "AlarmViewerPause";

        /// <summary>
        /// Here the resource key comes before the name, and the key constant is spelled
        /// ToggleIsEnable while the name constant is spelled ToggleIsEnabled; refer to each exactly
        /// as spelled.
        /// </summary>
        public const string AlarmViewerToggleIsEnableActionResourceKey = "AlarmViewerToggleIsEnable";
        public const string AlarmViewerToggleIsEnabledActionName = "Toggle IsEnabled State on Selected Alarm";

        public const string AlarmViewerManageActionName = "Manage Alarms";
        public const string AlarmViewerManageActionResourceKey = "AlarmViewerManage";
        #endregion

        #region Screens

        /// <summary>
        /// From here, most pairs list the resource key first; the key has no spaces, while the
        /// name, such as Show Screen, is readable text.
        /// </summary>
        public const string ShowScreenActionResourceKey = "ShowScreen";
        public const string ShowScreenActionName = "Show Screen";

        public const string CloseScreenActionResourceKey = "CloseScreen";
        public const string CloseScreenActionName = "Close Screen";

        public const string ShowStartScreenActionResourceKey = "ShowStartScreen";
        public const string ShowStartScreenActionName = "Show Start Screen";

        public const string ShowPreviousScreenActionResourceKey = "ShowPreviousScreen";
        public const string ShowPreviousScreenActionName = "Show Previous Screen";

        public const string ShowNextScreenActionResourceKey = "ShowNextScreen";
        public const string ShowNextScreenActionName = "Show Next Screen";

        public const string PrintScreenActionResourceKey = "PrintScreen";
        public const string PrintScreenActionName = "Print Screen";
        #endregion

        #region    Tag

        /// <summary>
        /// Tag action keys mirror their names with the spaces removed; for example, Increment
        /// Analog becomes IncrementAnalog.
        /// </summary>
        public const string IncrementAnalogActionResourceKey = "IncrementAnalog";
        public const string IncrementAnalogActionName = "Increment Analog";

        public const string DecrementAnalogActionResourceKey = "DecrementAnalog";
        public const string DecrementAnalogActionName = "Decrement Analog";

        public const string SetAnalogActionResourceKey = "SetAnalog";
        public const string SetAnalogActionName = "Set Analog";

        public const string SetTagActionResourceKey = "SetTag";
        public const string SetTagActionName = "Set Tag";

        public const string ResetTagActionResourceKey = "ResetTag";
        public const string ResetTagActionName = "Reset Tag";

        public const string ToggleTagActionResourceKey = "ToggleTag";
        public const string ToggleTagActionName = "Toggle Tag";

        public const string SetStringActionResourceKey = "SetString";
        public const string SetStringActionName = "Set String";
        #endregion

        #region    Security pack

        /// <summary>
        /// Login and Logout use the same text for key and name, so a value alone does not tell
        /// which of the two roles it came from.
        /// </summary>
        public const string LoginActionResourceKey = "Login";
        public const string LoginActionName = "Login";

        public const string LogoutActionResourceKey = "Logout";
        public const string LogoutActionName = "Logout";

        public const string ShowUsersDialogActionResourceKey = "ShowUsersDialog";
        public const string ShowUsersDialogActionName = "Show Users Dialog";

        public const string ImportUserAccountsActionResourceKey = "ImportUserAccounts";
        /// <summary>
        /// This name is in sentence case, with user accounts in lower case, unlike the title-case
        /// names around it; ExportUserAccountsActionName further down follows the same style.
        /// </summary>
        public const string ImportUserAccountsActionName = "Import user accounts";


        #endregion

        #region    Trend

        /// <summary>
        /// Both keys are declared before both names, and the history name reads Trend Viewer
        /// History, without the Show that its key has.
        /// </summary>
        public const string ShowTrendViewerLegendActionResourceKey = "ShowTrendViewerLegend";
        public const string ShowTrendViewerHistoryActionResourceKey = "ShowTrendViewerHistory";
        public const string ShowTrendViewerLegendActionName = "Show Trend Viewer Legend";
        public const string ShowTrendViewerHistoryActionName = "Trend Viewer History";

        public const string EndHistoryModeActionResourceKey = "EndHistoryMode";
        public const string EndHistoryModeActionName = "End History Mode";

        public const string ScrollLeftActionResourceKey = "ScrollLeft";
        public const string ScrollLeftActionName = "Scroll Left";

        public const string ScrollRightActionResourceKey = "ScrollRight";
        public const string ScrollRightActionName = "Scroll Right";
        #endregion

        #region    Database

        /// <summary>
        /// The backlight settings pair sits in the Database section although it shares no text with
        /// the database actions; the region is only grouping in the source.
        /// </summary>
        public const string ShowBacklightSettingsActionResourceKey = "ShowBacklightSettings";
        public const string ShowBacklightSettingsActionName = "Show Backlight Settings";
        public const string BackupDatabaseActionResourceKey = "BackupDatabase";
        public const string CleanupDatabaseActionResourceKey = "CleanupDatabase";

        /// <summary>
        /// Names for the two keys declared just above, placed after both keys rather than beside
        /// them.
        /// </summary>
        public const string BackupDatabaseActionName = "Backup Database";        
        public const string CleanupDatabaseActionName = "Cleanup Database";

        public const string BackupDatabaseForProjectRestoreActionResourceKey = "BackupDatabaseForProjectRestore";
        public const string BackupDatabaseForProjectRestoreActionName = "Backup Database For Project Restore";

        public const string DatabaseExportActionResourceKey = "DatabaseExport";
        public const string DatabaseExportActionName = "Database Export";

        public const string BackupAllDatabasesActionResourceKey = "BackupAllDatabases";
        /// <summary>
        /// Name and key share the text BackupAllDatabases, and the name has no spaces, unlike the
        /// other names in this section.
        /// </summary>
        public const string BackupAllDatabasesActionName = "BackupAllDatabases";

        #endregion

        #region DateTime

        public const string SetTimeZoneActionResourceKey = "SetTimeZone";
        /// <summary>
        /// One key, SetTimeZone, stands for a name that covers time zone, region and daylight
        /// saving together.
        /// </summary>
        public const string SetTimeZoneActionName = "Set Time Zone, Region and Daylight Saving";
        public const string SetDateAndTimeActionResourceKey = "SetDateAndTime";
        public const string SetDateAndTimeActionName = "Set Date and Time";
        #endregion  

        #region Common        

        /// <summary>
        /// Run uses the same text for key and name.
        /// </summary>
        public const string RunActionResourceKey = "Run";
        public const string RunActionName        = "Run";

        /// <summary>
        /// The key constants in this section leave the word Action out of their member names, as in
        /// EnableDebugLoggerResourceKey, while the name constants keep it.
        /// </summary>
        public const string EnableDebugLoggerResourceKey = "EnableDebugLogger";
        public const string EnableDebugLoggerActionName = "Enable Debug Logger";

        public const string DisableDebugLoggerResourceKey = "DisableDebugLogger";
        public const string DisableDebugLoggerActionName = "Disable Debug Logger";

        /// <summary>
        /// Key text and name text differ in spelling here: the key reads CopyLoggToUsbMemory and
        /// the name reads Copy Log To Usb Memory, so neither can be derived from the other.
        /// </summary>
        public const string CopyLoggToUsbMemoryResourceKey = "CopyLoggToUsbMemory";
        public const string CopyLoggToUsbMemoryActionName = "Copy Log To Usb Memory";

        public const string ShowIpSettingsResourceKey = "ShowIpSettings";
        public const string ShowIpSettingsActionName = "Show IP Settings";
        #endregion  

        #region Misc

        /// <summary>
        /// The Close Application key constant also leaves Action out of its member name.
        /// </summary>
        public const string CloseApplicationResourceKey = "CloseApplication";
        public const string CloseApplicationActionName  = "Close Application";

        public const string OpenAddressBookActionResourceKey = "OpenAddressBook";
        public const string OpenAddressBookActionName = "Open AddressBook";

        public const string OpenRoutesConfigurationActionResourceKey = "OpenRoutesConfiguration";
        public const string OpenRoutesConfigurationActionName = "Open Routes Configuration";

        public const string OpenPrintSettingsActionResourceKey = "OpenPrintSettings";
        /// <summary>
        /// The key says PrintSettings while the name says Print Configuration; PrinterConfiguration
        /// further down is a separate action with its own key.
        /// </summary>
        public const string OpenPrintSettingsActionName = "Open Print Configuration";

        public const string ExportAuditTrailDatabaseActionResourceKey = "ExportAuditTrailDatabase";
        public const string ExportAuditTrailDatabaseActionName = "Export Audit Trail Database";

        public const string ClearNonVolatileValuesActionResourceKey = "ClearNonVolatileValues";
        public const string ClearNonVolatileValuesActionName = "Clear Non Volatile Values";
        #endregion  

        #region Data logger

        /// <summary>
        /// In the logger actions, the StartLog and StopLog constants hold the keys StartLogging and
        /// StopLogging, and their names end in a period.
        /// </summary>
        public const string LogOnceActionResourceKey = "LogOnce";
        public const string LogOnceActionName = "Log once";
            
        public const string StartLogActionResourceKey = "StartLogging";
        public const string StartLogActionName = "Start Logging.";
            
        public const string StopLogActionResourceKey = "StopLogging";
        public const string StopLogActionName = "Stop Logging.";
            
        /// <summary>
        /// The key is ClearDatalogger, not ClearLog as the constant name would suggest.
        /// </summary>
        public const string ClearLogActionResourceKey   = "ClearDatalogger";
        public const string ClearLogActionName   = "Clear Datalogger";

        /// <summary>
        /// The member name leaves out Action, but its value still ends in ActionGroup like every
        /// other group value.
        /// </summary>
        public const string DataloggerGroupName             = "DataloggerActionGroup";

        #endregion  

        #region Other

        public const string EmailConfigurationActionResourceKey = "EmailConfiguration";
        public const string EmailConfigurationActionName = "Email Configuration";

        public const string SetLedActionResourceKey = "SetLed";
        public const string SetLedActionName = "Set Led";				  

        public const string SetLanguageActionResourceKey = "SetLanguage";
        public const string SetLanguageActionName = "Set Language";	
        
        public const string ChangeActiveControllersActionResourceKey = "ChangeActiveControllers";
        public const string ChangeActiveControllersActionName = "Change Active Controllers";


        public const string PrinterConfigurationActionResourceKey = "PrinterConfiguration";
        public const string PrinterConfigurationActionName = "Printer Configuration";
      #endregion

        #region Recipe
        /// <summary>
        /// Recipe keys mirror their names with the spaces removed; for example, Start Offline
        /// Recipe Editing becomes StartOfflineRecipeEditing.
        /// </summary>
        public const string LoadRecipeActionResourceKey = "LoadRecipe";
        public const string LoadRecipeActionName = "Load Recipe";
        
        public const string DeleteRecipeActionResourceKey = "DeleteRecipe";
        public const string DeleteRecipeActionName = "Delete Recipe";
        
        public const string SaveRecipeActionResourceKey = "SaveRecipe";
        public const string SaveRecipeActionName = "Save Recipe";
        
        public const string ExportRecipeActionResourceKey = "ExportRecipe";
        public const string ExportRecipeActionName = "Export Recipe";
        
        public const string ImportRecipeActionResourceKey = "ImportRecipe";
        public const string ImportRecipeActionName = "Import Recipe";
        
        public const string StartOfflineRecipeEditingActionResourceKey = "StartOfflineRecipeEditing";
        public const string StartOfflineRecipeEditingActionName = "Start Offline Recipe Editing";
                
        public const string EndOfflineRecipeEditingActionResourceKey = "EndOfflineRecipeEditing";
        public const string EndOfflineRecipeEditingActionName = "End Offline Recipe Editing";
        #endregion

        #region User accounts
        /// <summary>
        /// Export user accounts sits in its own section, while its import counterpart,
        /// ImportUserAccounts, sits in the security section.
        /// </summary>
        public const string ExportUserAccountsActionResourceKey = "ExportUserAccounts";
        public const string ExportUserAccountsActionName = "Export user accounts";
        #endregion

        #region MSSendSMS

        public const string SMSConfigurationActionResourceKey = "SMSConfiguration";
        public const string SMSConfigurationActionName = "SMS Configuration";
        #endregion

        #region None

        /// <summary>
        /// Key and name share the text None, and NoneActionGroupName below holds the matching group
        /// name.
        /// </summary>
        public const string NoneActionResourceKey = "None";
        public const string NoneActionName = "None";
        #endregion

        #region Groups

        /// <summary>
        /// Every group value ends in ActionGroup, so a new group needs a value distinct from all of
        /// them, including AlarmViewerActionGroup, DataloggerActionGroup and ChartActionGroup,
        /// which are declared elsewhere.
        /// </summary>
        public const string NoneActionGroupName = "NoneActionGroup";
        public const string ScreenActionGroupName = "ScreenActionGroup";
        public const string TrendActionGroupName = "TrendActionGroup";
        public const string DatabaseActionGroupName = "DatabaseActionGroup";
        public const string AddressBookActionGroupName = "AddressBookActionGroup";
        public const string AlarmDistributorServerActionGroupName = "AlarmDistributorServerActionGroup";
        public const string AuditTrailActionGroupName = "AuditTrailActionGroup";
        public const string OutputDevicesActionGroupName = "OutputDevicesActionGroup";
        public const string TagActionGroupName = "TagActionGroup";
        public const string RecipeActionGroupName = "RecipeActionGroup";
        
        public const string SecurityActionGroupName = "SecurityActionGroup";
        public const string OtherActionGroupName = "OtherActionGroup";      
        public const string ReportActionGroupName = "ReportActionGroup";
        /// <summary>
        /// Report and reference-sample actions are declared among the groups, and their keys end in
        /// Action, as in GenerateReportAction, unlike most keys.
        /// </summary>
        public const string GenerateReportActionName = "Generate report";
        public const string GenerateReportActionResourceKey = "GenerateReportAction";
        public const string ReferenceSampleActionResourceKey = "ReferenceSampleAction";
        public const string ReferenceSampleActionName = "ReferenceSample Action";

        /// <summary>
        /// Execute Script also sits in the groups section, with the key ExecuteScript.
        /// </summary>
        public const string ExecuteScriptActionResourceKey = "ExecuteScript";
        public const string ExecuteScriptActionName = "Execute Script";
        #endregion        

        /// <summary>
        /// Declared outside any region, just before the chart actions whose prefix it shares.
        /// </summary>
        public const string ChartActionGroupName = "ChartActionGroup";

        #region Chart
        public const string ZoomInChartActionResourceKey = "ZoomInChart";
        public const string ZoomInChartActionName = "Zoom In Chart";
        public const string ZoomOutChartActionResourceKey = "ZoomOutChart";
        public const string ZoomOutChartActionName = "Zoom Out Chart";
        /// <summary>
        /// The key is ResetViewInChart, with In, while the constant is named ResetViewChart, so
        /// code must use the constant rather than a value rebuilt from the member name.
        /// </summary>
        public const string ResetViewChartActionResourceKey = "ResetViewInChart";
        public const string ResetViewChartActionName = "Reset View In Chart";
        public const string PanLeftChartActionResourceKey = "PanLeftChart";
        public const string PanLeftChartActionName = "Pan Left Chart";
        public const string PanRightChartActionResourceKey = "PanRightChart";
        public const string PanRightChartActionName = "Pan Right Chart";
        public const string PanUpChartActionResourceKey = "PanUpChart";
        public const string PanUpChartActionName = "Pan Up Chart";
        public const string PanDownChartActionResourceKey = "PanDownChart";
        public const string PanDownChartActionName = "Pan Down Chart";
        #endregion

        #region Database action fields

        /// <summary>
        /// Unlike the action values, these are lower camel-case field names, tableName and
        /// fileName.
        /// </summary>
        public const string DatabaseActionTableName = "tableName";
        public const string DatabaseActionFileName = "fileName";

        #endregion
        #endregion
    }
}
