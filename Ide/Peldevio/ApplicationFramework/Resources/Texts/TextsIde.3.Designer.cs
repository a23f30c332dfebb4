namespace Peldevio.ApplicationFramework.Resources.Texts {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class TextsIde {
        
        /// <summary>
        ///   Do you want to continue?
        /// </summary>
        public static string DoYouWantToContinue {
            get {
                return ResourceManager.GetString("DoYouWantToContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Do you want to reload project from file? Changes will be lost!
        /// </summary>
        public static string DoYouWantToReloadProjectFromFileChangesWillBeLost {
            get {
                return ResourceManager.GetString("DoYouWantToReloadProjectFromFileChangesWillBeLost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Driver settings
        /// </summary>
        public static string DriverSettings {
            get {
                return ResourceManager.GetString("DriverSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Driver parameters.
        /// </summary>
        public static string DriverSettingsTooltip {
            get {
                return ResourceManager.GetString("DriverSettingsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Add to current UI...
        /// </summary>
        public static string DropDownBrowserAdd {
            get {
                return ResourceManager.GetString("DropDownBrowserAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Choose a UI file from the local computer.
        /// </summary>
        public static string DropDownBrowserDescription {
            get {
                return ResourceManager.GetString("DropDownBrowserDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0}: Component {1} is already declared. Each component can only be declared once.
        /// </summary>
        public static string DuplicateComponentDeclarationFor {
            get {
                return ResourceManager.GetString("DuplicateComponentDeclarationFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Duplicate property declaration: Only one instance of component {0} is allowed
        /// </summary>
        public static string DuplicateComponentName {
            get {
                return ResourceManager.GetString("DuplicateComponentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Duplicate tag: Tag {0} is used in tag database and XAML file(s): {1}.
        /// </summary>
        public static string DuplicateTagNameError {
            get {
                return ResourceManager.GetString("DuplicateTagNameError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;Dynamics&gt;
        /// </summary>
        public static string Dynamics {
            get {
                return ResourceManager.GetString("Dynamics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Changed Dynamics Blink
        /// </summary>
        public static string DynamicsBlinkUndoDescription {
            get {
                return ResourceManager.GetString("DynamicsBlinkUndoDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Dynamics are connected for selection
        /// </summary>
        public static string DynamicsConnectedTooltipText {
            get {
                return ResourceManager.GetString("DynamicsConnectedTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DynamicsMove
        /// </summary>
        public static string DynamicsMoveUndoDescription {
            get {
                return ResourceManager.GetString("DynamicsMoveUndoDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Dynamics are not connected for selection
        /// </summary>
        public static string DynamicsNotConnectedTooltipText {
            get {
                return ResourceManager.GetString("DynamicsNotConnectedTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DynamicsResize
        /// </summary>
        public static string DynamicsResizeUndoDescription {
            get {
                return ResourceManager.GetString("DynamicsResizeUndoDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Dynamics
        /// </summary>
        public static string DynamicsText {
            get {
                return ResourceManager.GetString("DynamicsText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit Script
        /// </summary>
        public static string EditScript {
            get {
                return ResourceManager.GetString("EditScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Email Configuration
        /// </summary>
        public static string EmailConfiguration {
            get {
                return ResourceManager.GetString("EmailConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Spedifica la configurazione per l&apos;invio delle email
        /// </summary>
        public static string EmailConfigurationDescription {
            get {
                return ResourceManager.GetString("EmailConfigurationDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Email Phone
        /// </summary>
        public static string EmailPhone {
            get {
                return ResourceManager.GetString("EmailPhone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Auth Method :
        /// </summary>
        public static string EmailPropertyPage_AuthModeLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_AuthModeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Body :
        /// </summary>
        public static string EmailPropertyPage_BodyLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_BodyLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Code Page :
        /// </summary>
        public static string EmailPropertyPage_CodePage {
            get {
                return ResourceManager.GetString("EmailPropertyPage_CodePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Alarm Notify Email Format:
        /// </summary>
        public static string EmailPropertyPage_DefineAlarmFormat {
            get {
                return ResourceManager.GetString("EmailPropertyPage_DefineAlarmFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Spedifica la configurazione per l&apos;invio delle email
        /// </summary>
        public static string EmailPropertyPage_DescriptionText {
            get {
                return ResourceManager.GetString("EmailPropertyPage_DescriptionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Email Distribution
        /// </summary>
        public static string EmailPropertyPage_DistributionExpander {
            get {
                return ResourceManager.GetString("EmailPropertyPage_DistributionExpander", resourceCulture);
            }
        }
        
        /// <summary>
        ///   From Email :
        /// </summary>
        public static string EmailPropertyPage_FromEmailLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_FromEmailLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   From Name :
        /// </summary>
        public static string EmailPropertyPage_FromNameLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_FromNameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   From SMTP Server :
        /// </summary>
        public static string EmailPropertyPage_FromSMTPLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_FromSMTPLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Password :
        /// </summary>
        public static string EmailPropertyPage_PasswordLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_PasswordLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Port :
        /// </summary>
        public static string EmailPropertyPage_PortLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_PortLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Retry Sending :
        /// </summary>
        public static string EmailPropertyPage_RetrySendingLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_RetrySendingLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Seconds
        /// </summary>
        public static string EmailPropertyPage_SecondsLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_SecondsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Subject :
        /// </summary>
        public static string EmailPropertyPage_SubjectLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_SubjectLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Time Interval :
        /// </summary>
        public static string EmailPropertyPage_TimeIntervalLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_TimeIntervalLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Times
        /// </summary>
        public static string EmailPropertyPage_TimesLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_TimesLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   User Name :
        /// </summary>
        public static string EmailPropertyPage_UserNameLabel {
            get {
                return ResourceManager.GetString("EmailPropertyPage_UserNameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Email
        /// </summary>
        public static string EmailPropertyPageTitle {
            get {
                return ResourceManager.GetString("EmailPropertyPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Enable Debug Logging
        /// </summary>
        public static string EnableDebugLogger {
            get {
                return ResourceManager.GetString("EnableDebugLogger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Setting to automatically enable debug logging in development toolbox.
        /// </summary>
        public static string EnableDebugLoggerDescription {
            get {
                return ResourceManager.GetString("EnableDebugLoggerDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   EndColor
        /// </summary>
        public static string EndColorText {
            get {
                return ResourceManager.GetString("EndColorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ending color - only used when the target language is Allen-Bradley ST and with a Direct connection type.
        /// </summary>
        public static string EndColorTooltip {
            get {
                return ResourceManager.GetString("EndColorTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   End Height
        /// </summary>
        public static string EndHeight {
            get {
                return ResourceManager.GetString("EndHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   End History Mode
        /// </summary>
        public static string EndHistoryMode {
            get {
                return ResourceManager.GetString("EndHistoryMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Used to select a Recipe in History mode.
        /// </summary>
        public static string EndHistoryModeDescription {
            get {
                return ResourceManager.GetString("EndHistoryModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   End Left
        /// </summary>
        public static string EndLeft {
            get {
                return ResourceManager.GetString("EndLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   End Offline Recipe Editing
        /// </summary>
        public static string EndOfflineRecipeEditing {
            get {
                return ResourceManager.GetString("EndOfflineRecipeEditing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Used when a user exits Recipe Editing mode and returns to runtime mode.
        /// </summary>
        public static string EndOfflineRecipeEditingDescription {
            get {
                return ResourceManager.GetString("EndOfflineRecipeEditingDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   EndProperty
        /// </summary>
        public static string EndPropertyText {
            get {
                return ResourceManager.GetString("EndPropertyText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   End Top
        /// </summary>
        public static string EndTop {
            get {
                return ResourceManager.GetString("EndTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   End Width
        /// </summary>
        public static string EndWidth {
            get {
                return ResourceManager.GetString("EndWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please specify the command arguments.
        /// </summary>
        public static string EnterArguments {
            get {
                return ResourceManager.GetString("EnterArguments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please specify the path and name of the file to execute.
        /// </summary>
        public static string EnterExecutable {
            get {
                return ResourceManager.GetString("EnterExecutable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error exporting file
        /// </summary>
        public static string ErrorExportingFile {
            get {
                return ResourceManager.GetString("ErrorExportingFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error importing file
        /// </summary>
        public static string ErrorImportingFile {
            get {
                return ResourceManager.GetString("ErrorImportingFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error in XAML prior to executing the command.
        /// </summary>
        public static string ErrorInXAML {
            get {
                return ResourceManager.GetString("ErrorInXAML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error List
        /// </summary>
        public static string ErrorList {
            get {
                return ResourceManager.GetString("ErrorList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Column
        /// </summary>
        public static string ErrorList_ColumnColumnHeader {
            get {
                return ResourceManager.GetString("ErrorList_ColumnColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Description
        /// </summary>
        public static string ErrorList_DescriptionColumnHeader {
            get {
                return ResourceManager.GetString("ErrorList_DescriptionColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   File
        /// </summary>
        public static string ErrorList_FileColumnHeader {
            get {
                return ResourceManager.GetString("ErrorList_FileColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Line
        /// </summary>
        public static string ErrorList_LineColumnHeader {
            get {
                return ResourceManager.GetString("ErrorList_LineColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error Message
        /// </summary>
        public static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Build has completed with errors.
        /// </summary>
        public static string ErrorMessageOnBuildError {
            get {
                return ResourceManager.GetString("ErrorMessageOnBuildError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   You cannot delete last screen.
        /// </summary>
        public static string ErrorMessageOnTryingToDeleteLastScreen {
            get {
                return ResourceManager.GetString("ErrorMessageOnTryingToDeleteLastScreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Errors were reported during the test. Please check the output log file for more information
        /// </summary>
        public static string ErrorsReportedDuringTestCheckLogFile {
            get {
                return ResourceManager.GetString("ErrorsReportedDuringTestCheckLogFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Hook up existing &apos;{0}&apos; event handler function to &apos;{1}&apos;...
        /// </summary>
        public static string EventTreeView_HookupExistingEventHandler {
            get {
                return ResourceManager.GetString("EventTreeView_HookupExistingEventHandler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Hook up new &apos;{0}&apos; event handler function to &apos;{1}&apos;...
        /// </summary>
        public static string EventTreeView_HookupNewEventHandler {
            get {
                return ResourceManager.GetString("EventTreeView_HookupNewEventHandler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rename event handler
        /// </summary>
        public static string EventTreeView_RenameEventHandler {
            get {
                return ResourceManager.GetString("EventTreeView_RenameEventHandler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Unhook &apos;{0}&apos; event handler function from &apos;{1}&apos;...
        /// </summary>
        public static string EventTreeView_UnhookEventHandler {
            get {
                return ResourceManager.GetString("EventTreeView_UnhookEventHandler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Too many preload screens, took only {0}
        /// </summary>
        public static string ExceededMaximumOfPreloadScreens {
            get {
                return ResourceManager.GetString("ExceededMaximumOfPreloadScreens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Excel File 
        /// </summary>
        public static string ExcelFile {
            get {
                return ResourceManager.GetString("ExcelFile", resourceCulture);
            }
        }
        
        public static string ExceptionMsgBoxCaption {
            get {
                return ResourceManager.GetString("ExceptionMsgBoxCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Export failed.
        /// </summary>
        public static string ExportAddressBook {
            get {
                return ResourceManager.GetString("ExportAddressBook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Export Audit Trail Database
        /// </summary>
        public static string ExportAuditTrailDatabase {
            get {
                return ResourceManager.GetString("ExportAuditTrailDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Exports the audit trail database to Excel file.
        /// </summary>
        public static string ExportAuditTrailDatabaseDescription {
            get {
                return ResourceManager.GetString("ExportAuditTrailDatabaseDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Export
        /// </summary>
        public static string ExportButtonCaption {
            get {
                return ResourceManager.GetString("ExportButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SFC Export Completed
        /// </summary>
        public static string ExportCompleted {
            get {
                return ResourceManager.GetString("ExportCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Exported Items
        /// </summary>
        public static string ExportedItems {
            get {
                return ResourceManager.GetString("ExportedItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Export failed: could not save file to {0}
        /// </summary>
        public static string ExportFailedToSaveFile {
            get {
                return ResourceManager.GetString("ExportFailedToSaveFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Exporting project failed
        /// </summary>
        public static string ExportingProjectFailed {
            get {
                return ResourceManager.GetString("ExportingProjectFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Exporting project to folder: ({0})
        /// </summary>
        public static string ExportingProjectToFolder {
            get {
                return ResourceManager.GetString("ExportingProjectToFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Export Completed
        /// </summary>
        public static string ExportManagerViewExportCompleted {
            get {
                return ResourceManager.GetString("ExportManagerViewExportCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Export Result
        /// </summary>
        public static string ExportResult {
            get {
                return ResourceManager.GetString("ExportResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Export to failed.
        /// </summary>
        public static string ExportToFailed {
            get {
                return ResourceManager.GetString("ExportToFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Export User Accounts
        /// </summary>
        public static string ExportUserAccounts {
            get {
                return ResourceManager.GetString("ExportUserAccounts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Export WinPower5000 user accounts to Excel file.
        /// </summary>
        public static string ExportUserAccountsDescription {
            get {
                return ResourceManager.GetString("ExportUserAccountsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Expression
        /// </summary>
        public static string ExpressionDialogHeader {
            get {
                return ResourceManager.GetString("ExpressionDialogHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Abs(Numeric)
        /// </summary>
        public static string ExpressionFunctionAbs {
            get {
                return ResourceManager.GetString("ExpressionFunctionAbs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ceiling(Numeric)
        /// </summary>
        public static string ExpressionFunctionCeiling {
            get {
                return ResourceManager.GetString("ExpressionFunctionCeiling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Floor(Numeric)
        /// </summary>
        public static string ExpressionFunctionFloor {
            get {
                return ResourceManager.GetString("ExpressionFunctionFloor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Max(Numeric,Numeric)
        /// </summary>
        public static string ExpressionFunctionMax {
            get {
                return ResourceManager.GetString("ExpressionFunctionMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Min(Numeric,Numeric)
        /// </summary>
        public static string ExpressionFunctionMin {
            get {
                return ResourceManager.GetString("ExpressionFunctionMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pow(Numeric1,Numeric2)
        /// </summary>
        public static string ExpressionFunctionPow {
            get {
                return ResourceManager.GetString("ExpressionFunctionPow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Round(Numeric)
        /// </summary>
        public static string ExpressionFunctionRound {
            get {
                return ResourceManager.GetString("ExpressionFunctionRound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sqrt(Numeric)
        /// </summary>
        public static string ExpressionFunctionSqrt {
            get {
                return ResourceManager.GetString("ExpressionFunctionSqrt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Truncate(Numeric)
        /// </summary>
        public static string ExpressionFunctionTruncate {
            get {
                return ResourceManager.GetString("ExpressionFunctionTruncate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Expression name
        /// </summary>
        public static string ExpressionNameRibbonTooltip {
            get {
                return ResourceManager.GetString("ExpressionNameRibbonTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric + Numeric
        /// </summary>
        public static string ExpressionOperatorAdd {
            get {
                return ResourceManager.GetString("ExpressionOperatorAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bool AND Bool
        /// </summary>
        public static string ExpressionOperatorAND {
            get {
                return ResourceManager.GetString("ExpressionOperatorAND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric &amp; Numeric
        /// </summary>
        public static string ExpressionOperatorBitwiseAND {
            get {
                return ResourceManager.GetString("ExpressionOperatorBitwiseAND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ~ Numeric
        /// </summary>
        public static string ExpressionOperatorBitwiseComplement {
            get {
                return ResourceManager.GetString("ExpressionOperatorBitwiseComplement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric &lt; Numeric bits
        /// </summary>
        public static string ExpressionOperatorBitwiseLeftShift {
            get {
                return ResourceManager.GetString("ExpressionOperatorBitwiseLeftShift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric | Numeric
        /// </summary>
        public static string ExpressionOperatorBitwiseOR {
            get {
                return ResourceManager.GetString("ExpressionOperatorBitwiseOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric &gt; Numeric bits
        /// </summary>
        public static string ExpressionOperatorBitwiseRightShift {
            get {
                return ResourceManager.GetString("ExpressionOperatorBitwiseRightShift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric ^ Numeric
        /// </summary>
        public static string ExpressionOperatorBitwiseXOR {
            get {
                return ResourceManager.GetString("ExpressionOperatorBitwiseXOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric / Numeric
        /// </summary>
        public static string ExpressionOperatorDivide {
            get {
                return ResourceManager.GetString("ExpressionOperatorDivide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric &gt; Numeric
        /// </summary>
        public static string ExpressionOperatorGreaterThan {
            get {
                return ResourceManager.GetString("ExpressionOperatorGreaterThan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric &gt;= Numeric
        /// </summary>
        public static string ExpressionOperatorGreaterThanOrEqualTo {
            get {
                return ResourceManager.GetString("ExpressionOperatorGreaterThanOrEqualTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric &lt; Numeric
        /// </summary>
        public static string ExpressionOperatorLessThan {
            get {
                return ResourceManager.GetString("ExpressionOperatorLessThan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric &lt;= Numeric
        /// </summary>
        public static string ExpressionOperatorLessThanOrEqualTo {
            get {
                return ResourceManager.GetString("ExpressionOperatorLessThanOrEqualTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Mod(Numeric1,Numeric2)
        /// </summary>
        public static string ExpressionOperatorModulus {
            get {
                return ResourceManager.GetString("ExpressionOperatorModulus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric * Numeric
        /// </summary>
        public static string ExpressionOperatorMultiply {
            get {
                return ResourceManager.GetString("ExpressionOperatorMultiply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NOT (Bool/Numeric)
        /// </summary>
        public static string ExpressionOperatorNegation {
            get {
                return ResourceManager.GetString("ExpressionOperatorNegation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bool OR Bool
        /// </summary>
        public static string ExpressionOperatorOR {
            get {
                return ResourceManager.GetString("ExpressionOperatorOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Numeric - Numeric
        /// </summary>
        public static string ExpressionOperatorSubtract {
            get {
                return ResourceManager.GetString("ExpressionOperatorSubtract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   External CF Memory Card as Source
        /// </summary>
        public static string ExternalCFCardAsSource {
            get {
                return ResourceManager.GetString("ExternalCFCardAsSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Use external CF memory Card as source for program loading, font loading (only available on Windows CE),
        ///              images loading and sounds loading. If this parameter is unchecked, the default source is the internal flash.
        /// </summary>
        public static string ExternalCFCardAsSourceTooltip {
            get {
                return ResourceManager.GetString("ExternalCFCardAsSourceTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Factory is null, cannot create component group
        /// </summary>
        public static string FactoryIsNullCannotCreateGroup {
            get {
                return ResourceManager.GetString("FactoryIsNullCannotCreateGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to add FW dependent assemblies to script editor.
        /// </summary>
        public static string FailedToAddDependentAssembliesToScriptEditor {
            get {
                return ResourceManager.GetString("FailedToAddDependentAssembliesToScriptEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to add images to library
        /// </summary>
        public static string FailedToAddImagesToLibrary {
            get {
                return ResourceManager.GetString("FailedToAddImagesToLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to add FW referenced assemblies to script editor.
        /// </summary>
        public static string FailedToAddReferencedAssembliesToScriptEditor {
            get {
                return ResourceManager.GetString("FailedToAddReferencedAssembliesToScriptEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to convert value: &apos;{0}&apos; for key: &apos;{1}&apos; to a bool
        /// </summary>
        public static string FailedToConvertValueForKeyToBool {
            get {
                return ResourceManager.GetString("FailedToConvertValueForKeyToBool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to convert value: &apos;{0}&apos; for key: &apos;{1}&apos; to a DateTime
        /// </summary>
        public static string FailedToConvertValueForKeyToDateTime {
            get {
                return ResourceManager.GetString("FailedToConvertValueForKeyToDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to convert value: &apos;{0}&apos; for key: &apos;{1}&apos; to a double
        /// </summary>
        public static string FailedToConvertValueForKeyToDouble {
            get {
                return ResourceManager.GetString("FailedToConvertValueForKeyToDouble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to convert value: &apos;{0}&apos; for key: &apos;{1}&apos; to an int
        /// </summary>
        public static string FailedToConvertValueForKeyToInt {
            get {
                return ResourceManager.GetString("FailedToConvertValueForKeyToInt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to copy referenced assembly
        /// </summary>
        public static string FailedToCopyReferencedAssembly {
            get {
                return ResourceManager.GetString("FailedToCopyReferencedAssembly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to create data logger file due to Exception
        /// </summary>
        public static string FailedToCreateDataLoggerException {
            get {
                return ResourceManager.GetString("FailedToCreateDataLoggerException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to create file, file already exists
        /// </summary>
        public static string FailedToCreateFileAlreadyExists {
            get {
                return ResourceManager.GetString("FailedToCreateFileAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to find OPC servers
        /// </summary>
        public static string FailedToFindOPCServers {
            get {
                return ResourceManager.GetString("FailedToFindOPCServers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to get value for key &apos;{0}&apos;
        /// </summary>
        public static string FailedToGetValueForKey {
            get {
                return ResourceManager.GetString("FailedToGetValueForKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to import file
        /// </summary>
        public static string FailedToImportFile {
            get {
                return ResourceManager.GetString("FailedToImportFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Attention: file {0} include the Panel Controller component: this component is not supported in this release 
        /// </summary>
        public static string FailedToImportFileNoSupportForPanel {
            get {
                return ResourceManager.GetString("FailedToImportFileNoSupportForPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to load driver!\n{0}
        /// </summary>
        public static string FailedToLoadDriver {
            get {
                return ResourceManager.GetString("FailedToLoadDriver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Would you like to browse for the file?
        /// </summary>
        public static string FailedToOpenFileErrorDescription {
            get {
                return ResourceManager.GetString("FailedToOpenFileErrorDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed to remove file in library
        /// </summary>
        public static string FailedToRemoveFileInLibrary {
            get {
                return ResourceManager.GetString("FailedToRemoveFileInLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed Import Multiple Visible
        /// </summary>
        public static string FailValidationMsgBoxCaption {
            get {
                return ResourceManager.GetString("FailValidationMsgBoxCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Your file was not imported because few properties could not be imported correctly. Please verify project integrity and retry.
        /// </summary>
        public static string FailValidationMsgBoxText {
            get {
                return ResourceManager.GetString("FailValidationMsgBoxText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   File already exists.
        /// </summary>
        public static string FileAlreadyExists {
            get {
                return ResourceManager.GetString("FileAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   File does not exist.
        /// </summary>
        public static string FileDoesNotExist {
            get {
                return ResourceManager.GetString("FileDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   File Name
        /// </summary>
        public static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   File not found
        /// </summary>
        public static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   File Not Supported
        /// </summary>
        public static string FileNotSupportedPDFMsgBoxCaption {
            get {
                return ResourceManager.GetString("FileNotSupportedPDFMsgBoxCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The file &apos;{0}&apos; is a PDF document and is not supported by the GDB Studio.
        /// It is only possible to link these files in the &apos;Runtime Picture&apos; or &apos;Background Picture&apos; 
        /// properties of a button through the &apos;PDF Document Path&apos; link.
        /// </summary>
        public static string FileNotSupportedPDFMsgBoxText {
            get {
                return ResourceManager.GetString("FileNotSupportedPDFMsgBoxText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   FillColor
        /// </summary>
        public static string FillColorText {
            get {
                return ResourceManager.GetString("FillColorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Changed FillColor
        /// </summary>
        public static string FillColorUndoText {
            get {
                return ResourceManager.GetString("FillColorUndoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Select Folder
        /// </summary>
        public static string FolderBrowserDescriptionText {
            get {
                return ResourceManager.GetString("FolderBrowserDescriptionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Changed FontColor
        /// </summary>
        public static string FontColorUndoText {
            get {
                return ResourceManager.GetString("FontColorUndoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Font
        /// </summary>
        public static string FontComboBoxItemSuperTooltip {
            get {
                return ResourceManager.GetString("FontComboBoxItemSuperTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Select Font Family
        /// </summary>
        public static string FontComboBoxItemSuperTooltipHeader {
            get {
                return ResourceManager.GetString("FontComboBoxItemSuperTooltipHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The FontSize should not be zero, it will be set to 10
        /// </summary>
        public static string FontSizeCannotbe0AndWillBeSetTo10 {
            get {
                return ResourceManager.GetString("FontSizeCannotbe0AndWillBeSetTo10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Font Size (pt)
        /// </summary>
        public static string FontSizeComboBoxItemSuperTooltip {
            get {
                return ResourceManager.GetString("FontSizeComboBoxItemSuperTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Select Font Size
        /// </summary>
        public static string FontSizeComboBoxItemSuperTooltipHeader {
            get {
                return ResourceManager.GetString("FontSizeComboBoxItemSuperTooltipHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   FontSize Error
        /// </summary>
        public static string FontSizeError {
            get {
                return ResourceManager.GetString("FontSizeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Font Size should be between 8 and 30
        /// </summary>
        public static string FontSizeShouldBe8To30 {
            get {
                return ResourceManager.GetString("FontSizeShouldBe8To30", resourceCulture);
            }
        }
        
        /// <summary>
        ///   FontSize should be a numeric value
        /// </summary>
        public static string FontSizeShouldBeNumeric {
            get {
                return ResourceManager.GetString("FontSizeShouldBeNumeric", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Changed FontSize
        /// </summary>
        public static string FontSizeUndoText {
            get {
                return ResourceManager.GetString("FontSizeUndoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Changed Font
        /// </summary>
        public static string FontUndoText {
            get {
                return ResourceManager.GetString("FontUndoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Allow Anonymous Login (user: FTP, password: emptyString)
        /// </summary>
        public static string FTPServerPropertyPage_AllowAnonymousLabel {
            get {
                return ResourceManager.GetString("FTPServerPropertyPage_AllowAnonymousLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Enable
        /// </summary>
        public static string FTPServerPropertyPage_EnableLabel {
            get {
                return ResourceManager.GetString("FTPServerPropertyPage_EnableLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PassWord :
        /// </summary>
        public static string FTPServerPropertyPage_PasswordLabel {
            get {
                return ResourceManager.GetString("FTPServerPropertyPage_PasswordLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   User Name :
        /// </summary>
        public static string FTPServerPropertyPage_UserNameLabel {
            get {
                return ResourceManager.GetString("FTPServerPropertyPage_UserNameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   FTP Server
        /// </summary>
        public static string FtpServerPropertyPageTitle {
            get {
                return ResourceManager.GetString("FtpServerPropertyPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   New proprerties will be following set according to current target(s): {0}.
        /// </summary>
        public static string FunctionKeysAddedOnTargetChange {
            get {
                return ResourceManager.GetString("FunctionKeysAddedOnTargetChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The following targets have different amount of function keys: {0}.
        ///If the amount is reduced current function keys numbers will be truncated from the end.
        /// </summary>
        public static string FunctionKeysDifferenceTargetChange {
            get {
                return ResourceManager.GetString("FunctionKeysDifferenceTargetChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   How many function keys you need to define on keyboard panel % NOTE: target-dependent properties will have a single copy for all selected targets.
        /// </summary>
        public static string FunctionKeysHelpDescription {
            get {
                return ResourceManager.GetString("FunctionKeysHelpDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The following properties will be removed according to new target(s):{0}.
        /// </summary>
        public static string FunctionKeysRemovedOnTargetChange {
            get {
                return ResourceManager.GetString("FunctionKeysRemovedOnTargetChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Functions
        /// </summary>
        public static string FunctionsExplorerBarGroupName {
            get {
                return ResourceManager.GetString("FunctionsExplorerBarGroupName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Dynamics are connected.
        /// </summary>
        public static string GeneralDynamicsConnectedTooltipText {
            get {
                return ResourceManager.GetString("GeneralDynamicsConnectedTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   General Dynamics
        /// </summary>
        public static string GeneralDynamicsEditorText {
            get {
                return ResourceManager.GetString("GeneralDynamicsEditorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Dynamics are not connected.
        /// </summary>
        public static string GeneralDynamicsNotConnectedTooltipText {
            get {
                return ResourceManager.GetString("GeneralDynamicsNotConnectedTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Generating Code for 
        /// </summary>
        public static string GeneratingCodeFor {
            get {
                return ResourceManager.GetString("GeneratingCodeFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gradient...
        /// </summary>
        public static string GradientButtonText {
            get {
                return ResourceManager.GetString("GradientButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Opacity :
        /// </summary>
        public static string GradientFillPropertyPage_OpacityLabel {
            get {
                return ResourceManager.GetString("GradientFillPropertyPage_OpacityLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Changed Gradient Fill
        /// </summary>
        public static string GradientFillUndoText {
            get {
                return ResourceManager.GetString("GradientFillUndoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gradient
        /// </summary>
        public static string GradientPropertyPageTitle {
            get {
                return ResourceManager.GetString("GradientPropertyPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cancel
        /// </summary>
        public static string GridSettingsDialog_CancelButton {
            get {
                return ResourceManager.GetString("GridSettingsDialog_CancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Do not snap
        /// </summary>
        public static string GridSettingsDialog_DoNotSnapRadioButton {
            get {
                return ResourceManager.GetString("GridSettingsDialog_DoNotSnapRadioButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Dots
        /// </summary>
        public static string GridSettingsDialog_Dots {
            get {
                return ResourceManager.GetString("GridSettingsDialog_Dots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Grid
        /// </summary>
        public static string GridSettingsDialog_GridGroupBox {
            get {
                return ResourceManager.GetString("GridSettingsDialog_GridGroupBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Grid Style:
        /// </summary>
        public static string GridSettingsDialog_GridStyleLabel {
            get {
                return ResourceManager.GetString("GridSettingsDialog_GridStyleLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Lines
        /// </summary>
        public static string GridSettingsDialog_Lines {
            get {
                return ResourceManager.GetString("GridSettingsDialog_Lines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OK
        /// </summary>
        public static string GridSettingsDialog_OKButton {
            get {
                return ResourceManager.GetString("GridSettingsDialog_OKButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pixels
        /// </summary>
        public static string GridSettingsDialog_PixelsLabel {
            get {
                return ResourceManager.GetString("GridSettingsDialog_PixelsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show grid
        /// </summary>
        public static string GridSettingsDialog_ShowGridCheckBox {
            get {
                return ResourceManager.GetString("GridSettingsDialog_ShowGridCheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Snap to grid
        /// </summary>
        public static string GridSettingsDialog_SnapToGridRadioButton {
            get {
                return ResourceManager.GetString("GridSettingsDialog_SnapToGridRadioButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Snap to
        /// </summary>
        public static string GridSettingsDialog_SnapToGroupBox {
            get {
                return ResourceManager.GetString("GridSettingsDialog_SnapToGroupBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Snap to objects
        /// </summary>
        public static string GridSettingsDialog_SnapToObjectsRadioButton {
            get {
                return ResourceManager.GetString("GridSettingsDialog_SnapToObjectsRadioButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Spacing:
        /// </summary>
        public static string GridSettingsDialog_SpacingLabel {
            get {
                return ResourceManager.GetString("GridSettingsDialog_SpacingLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Grid Settings
        /// </summary>
        public static string GridSettingsDialog_WindowTitle {
            get {
                return ResourceManager.GetString("GridSettingsDialog_WindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sort  By
        /// </summary>
        public static string GridSetupSortColumnComboboxSuperTooltip {
            get {
                return ResourceManager.GetString("GridSetupSortColumnComboboxSuperTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sort  By
        /// </summary>
        public static string GridSetupSortColumnComboboxSuperTooltipHeader {
            get {
                return ResourceManager.GetString("GridSetupSortColumnComboboxSuperTooltipHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0}: Grid {1}, left cell must start at left edge column {2} and the right cell must end in column {2}.
        /// </summary>
        public static string GridViewValidationRowError {
            get {
                return ResourceManager.GetString("GridViewValidationRowError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Group name already exists. Enter a new name, please!
        /// </summary>
        public static string GroupNameAlreadyExists {
            get {
                return ResourceManager.GetString("GroupNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Your file had duplicated entries: last one was used.
        /// </summary>
        public static string HadDuplicatedEntriesInImportFileLastOneWasUsed {
            get {
                return ResourceManager.GetString("HadDuplicatedEntriesInImportFileLastOneWasUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &apos;Height&apos;
        /// </summary>
        public static string Height {
            get {
                return ResourceManager.GetString("Height", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Help is not available for &quot;{0}&quot;
        /// </summary>
        public static string HelpContextRequested {
            get {
                return ResourceManager.GetString("HelpContextRequested", resourceCulture);
            }
        }
        
        /// <summary>
        ///   GDB Studio Help.chm
        /// </summary>
        public static string HelpFileName {
            get {
                return ResourceManager.GetString("HelpFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   When hide type is set to dynamic, this property controls whether or not to compile code for this object.
        /// </summary>
        public static string HiddenDescription {
            get {
                return ResourceManager.GetString("HiddenDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Automatic: WinPower5000 will automatically enable the History Mode on when needed and unselect it when not.
        /// </summary>
        public static string HistoryModeUnselectedText {
            get {
                return ResourceManager.GetString("HistoryModeUnselectedText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Home Page
        /// </summary>
        public static string HomePage {
            get {
                return ResourceManager.GetString("HomePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The Horizontal Image Alignment controls the placement of the image on the button. It provides three options for aligning the picture: to the left of the button, in the center of the button, and to the right of the button.
        /// </summary>
        public static string HorizontalButtonImageAlignmentSuperTooltip {
            get {
                return ResourceManager.GetString("HorizontalButtonImageAlignmentSuperTooltip", resourceCulture);
            }
        }
    }
}
