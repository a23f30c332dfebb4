namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the import/export, the project conversion, the older designer's import and the localization name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string ErrorCouldNotCreateMapFor {
            get {
                return ResourceManager.GetString("ErrorCouldNotCreateMapFor", resourceCulture);
            }
        }
        
        public static string ExportWasCompleted {
            get {
                return ResourceManager.GetString("ExportWasCompleted", resourceCulture);
            }
        }
        
        public static string ImportDialog_APreviewCantBeCreated {
            get {
                return ResourceManager.GetString("ImportDialog_APreviewCantBeCreated", resourceCulture);
            }
        }
        
        public static string ImportDialog_NoItemsToImport {
            get {
                return ResourceManager.GetString("ImportDialog_NoItemsToImport", resourceCulture);
            }
        }
        
        public static string ImportDialog_Position {
            get {
                return ResourceManager.GetString("ImportDialog_Position", resourceCulture);
            }
        }
        
        public static string ImportDialog_WindowTitleAliases {
            get {
                return ResourceManager.GetString("ImportDialog_WindowTitleAliases", resourceCulture);
            }
        }
        
        public static string ImportFailedToOpenFileForErrorReport {
            get {
                return ResourceManager.GetString("ImportFailedToOpenFileForErrorReport", resourceCulture);
            }
        }
        
        public static string ImportItemsChanged {
            get {
                return ResourceManager.GetString("ImportItemsChanged", resourceCulture);
            }
        }
        
        public static string ImportWasAborted {
            get {
                return ResourceManager.GetString("ImportWasAborted", resourceCulture);
            }
        }
        
        public static string InvalidTagImportItemRemoved {
            get {
                return ResourceManager.GetString("InvalidTagImportItemRemoved", resourceCulture);
            }
        }
        
        public static string ScreenRotationNotSupported {
            get {
                return ResourceManager.GetString("ScreenRotationNotSupported", resourceCulture);
            }
        }
        
        public static string SelectImportItemsDialog_WindowTitleAliases {
            get {
                return ResourceManager.GetString("SelectImportItemsDialog_WindowTitleAliases", resourceCulture);
            }
        }
        
        public static string TagExportOptions {
            get {
                return ResourceManager.GetString("TagExportOptions", resourceCulture);
            }
        }
        
        public static string TagImportOptions {
            get {
                return ResourceManager.GetString("TagImportOptions", resourceCulture);
            }
        }
        
        public static string ViewLogForMoreInfo {
            get {
                return ResourceManager.GetString("ViewLogForMoreInfo", resourceCulture);
            }
        }
        
        public static string AddingSystemTags {
            get {
                return ResourceManager.GetString("AddingSystemTags", resourceCulture);
            }
        }
        
        public static string AlarmDistributionFeaturesNoLongerSupported {
            get {
                return ResourceManager.GetString("AlarmDistributionFeaturesNoLongerSupported", resourceCulture);
            }
        }
        
        public static string AlarmDistributionPrint {
            get {
                return ResourceManager.GetString("AlarmDistributionPrint", resourceCulture);
            }
        }
        
        public static string AlarmDistributionRelayExternal {
            get {
                return ResourceManager.GetString("AlarmDistributionRelayExternal", resourceCulture);
            }
        }
        
        public static string AlarmDistributionSMS {
            get {
                return ResourceManager.GetString("AlarmDistributionSMS", resourceCulture);
            }
        }
        
        public static string AlarmExportOptions {
            get {
                return ResourceManager.GetString("AlarmExportOptions", resourceCulture);
            }
        }
        
        public static string AlarmImportOptions {
            get {
                return ResourceManager.GetString("AlarmImportOptions", resourceCulture);
            }
        }
        
        public static string AllItemsWereSuccessfullyExported {
            get {
                return ResourceManager.GetString("AllItemsWereSuccessfullyExported", resourceCulture);
            }
        }
        
        public static string ConversionNotification_VncNoLongerSupported {
            get {
                return ResourceManager.GetString("ConversionNotification_VncNoLongerSupported", resourceCulture);
            }
        }
        
        public static string ConvertedFill {
            get {
                return ResourceManager.GetString("ConvertedFill", resourceCulture);
            }
        }
        
        public static string ConvertingBlockToScreenWithNewName {
            get {
                return ResourceManager.GetString("ConvertingBlockToScreenWithNewName", resourceCulture);
            }
        }
        
        public static string ConvertingScripts {
            get {
                return ResourceManager.GetString("ConvertingScripts", resourceCulture);
            }
        }
        
        public static string CouldNotResolveKeyActionType {
            get {
                return ResourceManager.GetString("CouldNotResolveKeyActionType", resourceCulture);
            }
        }
        
        public static string CouldNotResolveKeyEventType {
            get {
                return ResourceManager.GetString("CouldNotResolveKeyEventType", resourceCulture);
            }
        }
        
        public static string CouldNotResolveMacroEventType {
            get {
                return ResourceManager.GetString("CouldNotResolveMacroEventType", resourceCulture);
            }
        }
        
        public static string CurrentProcessValue {
            get {
                return ResourceManager.GetString("CurrentProcessValue", resourceCulture);
            }
        }
        
        public static string Dialog_Back {
            get {
                return ResourceManager.GetString("Dialog_Back", resourceCulture);
            }
        }
        
        public static string Dialog_Import {
            get {
                return ResourceManager.GetString("Dialog_Import", resourceCulture);
            }
        }
        
        public static string DockingWindowActiveFiles {
            get {
                return ResourceManager.GetString("DockingWindowActiveFiles", resourceCulture);
            }
        }
        
        public static string DockingWindowAutoHide {
            get {
                return ResourceManager.GetString("DockingWindowAutoHide", resourceCulture);
            }
        }
        
        public static string DockingWindowClose {
            get {
                return ResourceManager.GetString("DockingWindowClose", resourceCulture);
            }
        }
        
        public static string DockingWindowDock {
            get {
                return ResourceManager.GetString("DockingWindowDock", resourceCulture);
            }
        }
        
        public static string DockingWindowDockAsDocument {
            get {
                return ResourceManager.GetString("DockingWindowDockAsDocument", resourceCulture);
            }
        }
        
        public static string DockingWindowFloat {
            get {
                return ResourceManager.GetString("DockingWindowFloat", resourceCulture);
            }
        }
        
        public static string DockingWindowMoveNextTabGroup {
            get {
                return ResourceManager.GetString("DockingWindowMoveNextTabGroup", resourceCulture);
            }
        }
        
        public static string DockingWindowNewHorizontalTabGroup {
            get {
                return ResourceManager.GetString("DockingWindowNewHorizontalTabGroup", resourceCulture);
            }
        }
        
        public static string DockingWindowNewVerticalTabGroup {
            get {
                return ResourceManager.GetString("DockingWindowNewVerticalTabGroup", resourceCulture);
            }
        }
        
        public static string DockingWindowOptions {
            get {
                return ResourceManager.GetString("DockingWindowOptions", resourceCulture);
            }
        }
        
        public static string DuplicateDisplaySignalsForDifferentBlocks {
            get {
                return ResourceManager.GetString("DuplicateDisplaySignalsForDifferentBlocks", resourceCulture);
            }
        }
        
        public static string DynamicProperty {
            get {
                return ResourceManager.GetString("DynamicProperty", resourceCulture);
            }
        }
        
        public static string EditThirdPartyControlsRestartNeededDialogCaption {
            get {
                return ResourceManager.GetString("EditThirdPartyControlsRestartNeededDialogCaption", resourceCulture);
            }
        }
        
        public static string EditThirdPartyControlsRestartNeededDialogMessage {
            get {
                return ResourceManager.GetString("EditThirdPartyControlsRestartNeededDialogMessage", resourceCulture);
            }
        }
        
        public static string EnableOperatorInputExpressionDescription {
            get {
                return ResourceManager.GetString("EnableOperatorInputExpressionDescription", resourceCulture);
            }
        }
        
        public static string Entries_Position_Description {
            get {
                return ResourceManager.GetString("Entries_Position_Description", resourceCulture);
            }
        }
        
        public static string Entries_Position_Name {
            get {
                return ResourceManager.GetString("Entries_Position_Name", resourceCulture);
            }
        }
        
        public static string Entries_Position_Type {
            get {
                return ResourceManager.GetString("Entries_Position_Type", resourceCulture);
            }
        }
        
        public static string ExternalControlsNotSupported {
            get {
                return ResourceManager.GetString("ExternalControlsNotSupported", resourceCulture);
            }
        }
        
        public static string FailedToConvertFormat {
            get {
                return ResourceManager.GetString("FailedToConvertFormat", resourceCulture);
            }
        }
        
        public static string FailedToConvertProperty {
            get {
                return ResourceManager.GetString("FailedToConvertProperty", resourceCulture);
            }
        }
        
        public static string FailedToConvertValueForKeyToTimeSpan {
            get {
                return ResourceManager.GetString("FailedToConvertValueForKeyToTimeSpan", resourceCulture);
            }
        }
        
        public static string FailedToCreateDynamicTextForAlarmItem {
            get {
                return ResourceManager.GetString("FailedToCreateDynamicTextForAlarmItem", resourceCulture);
            }
        }
        
        public static string FailedToCreateShowScreenScriptEvent {
            get {
                return ResourceManager.GetString("FailedToCreateShowScreenScriptEvent", resourceCulture);
            }
        }
        
        public static string FailedToGetValueForKey_UseDefault {
            get {
                return ResourceManager.GetString("FailedToGetValueForKey_UseDefault", resourceCulture);
            }
        }
        
        public static string FailedToSetScriptEvents {
            get {
                return ResourceManager.GetString("FailedToSetScriptEvents", resourceCulture);
            }
        }
        
        public static string FeatureBreakingChanges {
            get {
                return ResourceManager.GetString("FeatureBreakingChanges", resourceCulture);
            }
        }
        
        public static string FolderIsEmpty {
            get {
                return ResourceManager.GetString("FolderIsEmpty", resourceCulture);
            }
        }
        
        public static string GdeIsNotInstalled {
            get {
                return ResourceManager.GetString("GdeIsNotInstalled", resourceCulture);
            }
        }
        
        public static string ImportBlockLoggerTag {
            get {
                return ResourceManager.GetString("ImportBlockLoggerTag", resourceCulture);
            }
        }
        
        public static string ImportDialog_ImportFilter {
            get {
                return ResourceManager.GetString("ImportDialog_ImportFilter", resourceCulture);
            }
        }
        
        public static string ImportDialog_Preview {
            get {
                return ResourceManager.GetString("ImportDialog_Preview", resourceCulture);
            }
        }
        
        public static string ImportDialog_SelectParametersToImport {
            get {
                return ResourceManager.GetString("ImportDialog_SelectParametersToImport", resourceCulture);
            }
        }
        
        public static string ImportToolNameAlias {
            get {
                return ResourceManager.GetString("ImportToolNameAlias", resourceCulture);
            }
        }
        
        public static string InformationDesignerDecimalsExpressionDescription {
            get {
                return ResourceManager.GetString("InformationDesignerDecimalsExpressionDescription", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicFontColor {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicFontColor", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicMinMaxLimitExpressionDescription {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicMinMaxLimitExpressionDescription", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicOutlineThicknessExpressionDescription {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicOutlineThicknessExpressionDescription", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicVisibleExpressionDescription {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicVisibleExpressionDescription", resourceCulture);
            }
        }
        
        public static string InformationDesignerFailedToCreateBlockSignal {
            get {
                return ResourceManager.GetString("InformationDesignerFailedToCreateBlockSignal", resourceCulture);
            }
        }
        
        public static string InformationDesignerImport {
            get {
                return ResourceManager.GetString("InformationDesignerImport", resourceCulture);
            }
        }
        
        public static string InformationDesignerImportDidNotImportDynamicDueToConflicting {
            get {
                return ResourceManager.GetString("InformationDesignerImportDidNotImportDynamicDueToConflicting", resourceCulture);
            }
        }
        
        public static string InformationDesignerImportFinishedFail {
            get {
                return ResourceManager.GetString("InformationDesignerImportFinishedFail", resourceCulture);
            }
        }
        
        public static string InformationDesignerImportFinishedOpenLog {
            get {
                return ResourceManager.GetString("InformationDesignerImportFinishedOpenLog", resourceCulture);
            }
        }
        
        public static string InformationDesignerImportFinishedSuccess {
            get {
                return ResourceManager.GetString("InformationDesignerImportFinishedSuccess", resourceCulture);
            }
        }
        
        public static string InformationDesignerImportMacrosEmptyMacro {
            get {
                return ResourceManager.GetString("InformationDesignerImportMacrosEmptyMacro", resourceCulture);
            }
        }
        
        public static string InformationDesignerImportMacrosExternalCommand {
            get {
                return ResourceManager.GetString("InformationDesignerImportMacrosExternalCommand", resourceCulture);
            }
        }
        
        public static string InformationDesignerImportOptionsChooseExtra {
            get {
                return ResourceManager.GetString("InformationDesignerImportOptionsChooseExtra", resourceCulture);
            }
        }
        
        public static string InformationDesignerImportOptionsDescription {
            get {
                return ResourceManager.GetString("InformationDesignerImportOptionsDescription", resourceCulture);
            }
        }
        
        public static string InformationDesignerNumberOfCharactersExpressionDescription {
            get {
                return ResourceManager.GetString("InformationDesignerNumberOfCharactersExpressionDescription", resourceCulture);
            }
        }
        
        public static string InformationDesignerOptionsTitle {
            get {
                return ResourceManager.GetString("InformationDesignerOptionsTitle", resourceCulture);
            }
        }
        
        public static string InformationDesignerProgressDialogTitle {
            get {
                return ResourceManager.GetString("InformationDesignerProgressDialogTitle", resourceCulture);
            }
        }
        
        public static string InformationDesignerSelectRecipeFolderToImport {
            get {
                return ResourceManager.GetString("InformationDesignerSelectRecipeFolderToImport", resourceCulture);
            }
        }
        
        public static string KeyPanelFoundHeader {
            get {
                return ResourceManager.GetString("KeyPanelFoundHeader", resourceCulture);
            }
        }
        
        public static string KeyPanelFoundQuery {
            get {
                return ResourceManager.GetString("KeyPanelFoundQuery", resourceCulture);
            }
        }
        
        public static string Languages_Position_IsUnicodeApplication {
            get {
                return ResourceManager.GetString("Languages_Position_IsUnicodeApplication", resourceCulture);
            }
        }
        
        public static string MessageExportOptions {
            get {
                return ResourceManager.GetString("MessageExportOptions", resourceCulture);
            }
        }
        
        public static string MessageImportOptions {
            get {
                return ResourceManager.GetString("MessageImportOptions", resourceCulture);
            }
        }
        
        public static string MessageLibraryGroupRenamed {
            get {
                return ResourceManager.GetString("MessageLibraryGroupRenamed", resourceCulture);
            }
        }
        
        public static string MultiButtonActionNotConverted {
            get {
                return ResourceManager.GetString("MultiButtonActionNotConverted", resourceCulture);
            }
        }
        
        public static string NotificationLevels_Position_Status {
            get {
                return ResourceManager.GetString("NotificationLevels_Position_Status", resourceCulture);
            }
        }
        
        public static string ObjectInfoExtendFormat {
            get {
                return ResourceManager.GetString("ObjectInfoExtendFormat", resourceCulture);
            }
        }
        
        public static string PasswordConverter_EmptyPassword {
            get {
                return ResourceManager.GetString("PasswordConverter_EmptyPassword", resourceCulture);
            }
        }
        
        public static string PasswordConverter_EmptyPasswordDescription {
            get {
                return ResourceManager.GetString("PasswordConverter_EmptyPasswordDescription", resourceCulture);
            }
        }
        
        public static string PathIsNotValid {
            get {
                return ResourceManager.GetString("PathIsNotValid", resourceCulture);
            }
        }
        
        public static string PlaceholderNotFound {
            get {
                return ResourceManager.GetString("PlaceholderNotFound", resourceCulture);
            }
        }
        
        public static string PleaseChooseValidPath {
            get {
                return ResourceManager.GetString("PleaseChooseValidPath", resourceCulture);
            }
        }
        
        public static string PositionInfoExtendFormat {
            get {
                return ResourceManager.GetString("PositionInfoExtendFormat", resourceCulture);
            }
        }
        
        public static string ProblemsWithConnectingSystemTag {
            get {
                return ResourceManager.GetString("ProblemsWithConnectingSystemTag", resourceCulture);
            }
        }
        
        public static string ProblemsWithCreatingSystemTags {
            get {
                return ResourceManager.GetString("ProblemsWithCreatingSystemTags", resourceCulture);
            }
        }
        
        public static string ProjectBackupRecommended {
            get {
                return ResourceManager.GetString("ProjectBackupRecommended", resourceCulture);
            }
        }
        
        public static string ProjectMultipleProjectFilesInFolder {
            get {
                return ResourceManager.GetString("ProjectMultipleProjectFilesInFolder", resourceCulture);
            }
        }
        
        public static string Property_MajorTickCount {
            get {
                return ResourceManager.GetString("Property_MajorTickCount", resourceCulture);
            }
        }
        
        public static string Property_MinorTickCount {
            get {
                return ResourceManager.GetString("Property_MinorTickCount", resourceCulture);
            }
        }
        
        public static string Property_TextLibraryDefaultTag {
            get {
                return ResourceManager.GetString("Property_TextLibraryDefaultTag", resourceCulture);
            }
        }
        
        public static string RecipeActionRequired {
            get {
                return ResourceManager.GetString("RecipeActionRequired", resourceCulture);
            }
        }
        
        public static string ScreenAliasExportOptions {
            get {
                return ResourceManager.GetString("ScreenAliasExportOptions", resourceCulture);
            }
        }
        
        public static string ScreenAliasImportOptions {
            get {
                return ResourceManager.GetString("ScreenAliasImportOptions", resourceCulture);
            }
        }
        
        public static string ScriptChangesAutoConvert {
            get {
                return ResourceManager.GetString("ScriptChangesAutoConvert", resourceCulture);
            }
        }
        
        public static string ScriptChangesFilename {
            get {
                return ResourceManager.GetString("ScriptChangesFilename", resourceCulture);
            }
        }
        
        public static string ScriptChangesFound {
            get {
                return ResourceManager.GetString("ScriptChangesFound", resourceCulture);
            }
        }
        
        public static string ScriptChangesHint {
            get {
                return ResourceManager.GetString("ScriptChangesHint", resourceCulture);
            }
        }
        
        public static string ScriptChangesNamespaceChanged {
            get {
                return ResourceManager.GetString("ScriptChangesNamespaceChanged", resourceCulture);
            }
        }
        
        public static string ScriptChangesTypeNameChanged {
            get {
                return ResourceManager.GetString("ScriptChangesTypeNameChanged", resourceCulture);
            }
        }
        
        public static string SomeItemsWereNotExported {
            get {
                return ResourceManager.GetString("SomeItemsWereNotExported", resourceCulture);
            }
        }
        
        public static string StandardColors {
            get {
                return ResourceManager.GetString("StandardColors", resourceCulture);
            }
        }
        
        public static string SystemSettingsNoLongerSupported {
            get {
                return ResourceManager.GetString("SystemSettingsNoLongerSupported", resourceCulture);
            }
        }
        
        public static string SystemSettingsNoLongerSupported_OS3 {
            get {
                return ResourceManager.GetString("SystemSettingsNoLongerSupported_OS3", resourceCulture);
            }
        }
        
        public static string SystemSettingsNoLongerSupported_Sensitive {
            get {
                return ResourceManager.GetString("SystemSettingsNoLongerSupported_Sensitive", resourceCulture);
            }
        }
        
        public static string TagEventHandlerAlreadyExists {
            get {
                return ResourceManager.GetString("TagEventHandlerAlreadyExists", resourceCulture);
            }
        }
        
        public static string TargetIsDeprecatedDescription {
            get {
                return ResourceManager.GetString("TargetIsDeprecatedDescription", resourceCulture);
            }
        }
        
        public static string ThemeColors {
            get {
                return ResourceManager.GetString("ThemeColors", resourceCulture);
            }
        }
        
        public static string TrendViewerValueScaleReset {
            get {
                return ResourceManager.GetString("TrendViewerValueScaleReset", resourceCulture);
            }
        }
        
        public static string Types_Position_Description {
            get {
                return ResourceManager.GetString("Types_Position_Description", resourceCulture);
            }
        }
        
        public static string Types_Position_Name {
            get {
                return ResourceManager.GetString("Types_Position_Name", resourceCulture);
            }
        }
        
        public static string UnableToLocateProjectfileAt0Format {
            get {
                return ResourceManager.GetString("UnableToLocateProjectfileAt0Format", resourceCulture);
            }
        }
        
        public static string Undefined {
            get {
                return ResourceManager.GetString("Undefined", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureBrowseNameAddressing {
            get {
                return ResourceManager.GetString("UnsupportedFeatureBrowseNameAddressing", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureExpandForInstructions {
            get {
                return ResourceManager.GetString("UnsupportedFeatureExpandForInstructions", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureFreeCan {
            get {
                return ResourceManager.GetString("UnsupportedFeatureFreeCan", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureFreeCanExpandedText {
            get {
                return ResourceManager.GetString("UnsupportedFeatureFreeCanExpandedText", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureFtp {
            get {
                return ResourceManager.GetString("UnsupportedFeatureFtp", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureKeyBeep {
            get {
                return ResourceManager.GetString("UnsupportedFeatureKeyBeep", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureModernGraphics {
            get {
                return ResourceManager.GetString("UnsupportedFeatureModernGraphics", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureModernGraphicsExpandedText {
            get {
                return ResourceManager.GetString("UnsupportedFeatureModernGraphicsExpandedText", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureOPCUA_Certificates {
            get {
                return ResourceManager.GetString("UnsupportedFeatureOPCUA_Certificates", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureOPCUA_NonSecureConnections {
            get {
                return ResourceManager.GetString("UnsupportedFeatureOPCUA_NonSecureConnections", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureObsoleteKeyboardCulture {
            get {
                return ResourceManager.GetString("UnsupportedFeatureObsoleteKeyboardCulture", resourceCulture);
            }
        }
        
        public static string UnsupportedFeaturePinCode {
            get {
                return ResourceManager.GetString("UnsupportedFeaturePinCode", resourceCulture);
            }
        }
        
        public static string UnsupportedFeaturePrint {
            get {
                return ResourceManager.GetString("UnsupportedFeaturePrint", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureProjectTransferPassword {
            get {
                return ResourceManager.GetString("UnsupportedFeatureProjectTransferPassword", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureSystemSettings {
            get {
                return ResourceManager.GetString("UnsupportedFeatureSystemSettings", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureTopMostWindow {
            get {
                return ResourceManager.GetString("UnsupportedFeatureTopMostWindow", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureVirtualKeyboard {
            get {
                return ResourceManager.GetString("UnsupportedFeatureVirtualKeyboard", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureWebServer {
            get {
                return ResourceManager.GetString("UnsupportedFeatureWebServer", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureWebServerExpandedText {
            get {
                return ResourceManager.GetString("UnsupportedFeatureWebServerExpandedText", resourceCulture);
            }
        }
        
        public static string UserGroups_Position_Priority {
            get {
                return ResourceManager.GetString("UserGroups_Position_Priority", resourceCulture);
            }
        }
        
        public static string UserManagement_Position_Password {
            get {
                return ResourceManager.GetString("UserManagement_Position_Password", resourceCulture);
            }
        }
        
        public static string VerifyImportItemsItemsToAdd {
            get {
                return ResourceManager.GetString("VerifyImportItemsItemsToAdd", resourceCulture);
            }
        }
        
        public static string VerifyImportItemsItemsToDelete {
            get {
                return ResourceManager.GetString("VerifyImportItemsItemsToDelete", resourceCulture);
            }
        }
        
        public static string VerifyImportItemsItemsToMerge {
            get {
                return ResourceManager.GetString("VerifyImportItemsItemsToMerge", resourceCulture);
            }
        }
        
        public static string WatchdogHandledByOs {
            get {
                return ResourceManager.GetString("WatchdogHandledByOs", resourceCulture);
            }
        }
        
        public static string YouMustLaterConfirmThisWhenBuildingTheProject {
            get {
                return ResourceManager.GetString("YouMustLaterConfirmThisWhenBuildingTheProject", resourceCulture);
            }
        }
        
        public static string FileSettingsTool_ImportTemplateFolder {
            get {
                return ResourceManager.GetString("FileSettingsTool_ImportTemplateFolder", resourceCulture);
            }
        }
        
        public static string FolderNotSelected {
            get {
                return ResourceManager.GetString("FolderNotSelected", resourceCulture);
            }
        }
        
        public static string ImportRecipe {
            get {
                return ResourceManager.GetString("ImportRecipe", resourceCulture);
            }
        }
        
        public static string RecipeImportOptions {
            get {
                return ResourceManager.GetString("RecipeImportOptions", resourceCulture);
            }
        }
        
        public static string RecipeLegacyImportOptions {
            get {
                return ResourceManager.GetString("RecipeLegacyImportOptions", resourceCulture);
            }
        }
    }
}
