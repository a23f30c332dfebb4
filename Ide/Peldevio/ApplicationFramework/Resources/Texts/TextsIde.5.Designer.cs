namespace Peldevio.ApplicationFramework.Resources.Texts {
    public partial class TextsIde {
        
        public static string OpcBrowseDialog_CancelButton {
            get {
                return ResourceManager.GetString("OpcBrowseDialog_CancelButton", resourceCulture);
            }
        }
        
        public static string OpcBrowseDialog_OKButton {
            get {
                return ResourceManager.GetString("OpcBrowseDialog_OKButton", resourceCulture);
            }
        }
        
        public static string OpcBrowseDialog_WindowTitle {
            get {
                return ResourceManager.GetString("OpcBrowseDialog_WindowTitle", resourceCulture);
            }
        }
        
        public static string OPCClient_FailedToSetIPAdress {
            get {
                return ResourceManager.GetString("OPCClient_FailedToSetIPAdress", resourceCulture);
            }
        }
        
        public static string OpcTreeViewAllItems {
            get {
                return ResourceManager.GetString("OpcTreeViewAllItems", resourceCulture);
            }
        }
        
        public static string OpenAddressBook {
            get {
                return ResourceManager.GetString("OpenAddressBook", resourceCulture);
            }
        }
        
        public static string OpenAddressBookDescription {
            get {
                return ResourceManager.GetString("OpenAddressBookDescription", resourceCulture);
            }
        }
        
        public static string OpeningProject {
            get {
                return ResourceManager.GetString("OpeningProject", resourceCulture);
            }
        }
        
        public static string OpenPortBeforeBroadcastingAMessage {
            get {
                return ResourceManager.GetString("OpenPortBeforeBroadcastingAMessage", resourceCulture);
            }
        }
        
        public static string OpenPortBeforeSendingAMessage {
            get {
                return ResourceManager.GetString("OpenPortBeforeSendingAMessage", resourceCulture);
            }
        }
        
        public static string OpenRoutesConfiguration {
            get {
                return ResourceManager.GetString("OpenRoutesConfiguration", resourceCulture);
            }
        }
        
        public static string OpenRoutesConfigurationDescription {
            get {
                return ResourceManager.GetString("OpenRoutesConfigurationDescription", resourceCulture);
            }
        }
        
        public static string OtherActionGroup {
            get {
                return ResourceManager.GetString("OtherActionGroup", resourceCulture);
            }
        }
        
        public static string OtherColorsWindowText {
            get {
                return ResourceManager.GetString("OtherColorsWindowText", resourceCulture);
            }
        }
        
        public static string OtherExpressionGroup {
            get {
                return ResourceManager.GetString("OtherExpressionGroup", resourceCulture);
            }
        }
        
        public static string OutlineColorText {
            get {
                return ResourceManager.GetString("OutlineColorText", resourceCulture);
            }
        }
        
        public static string OutlineColorUndoText {
            get {
                return ResourceManager.GetString("OutlineColorUndoText", resourceCulture);
            }
        }
        
        public static string OutlinePropertyPage_OutlineGroupBox {
            get {
                return ResourceManager.GetString("OutlinePropertyPage_OutlineGroupBox", resourceCulture);
            }
        }
        
        public static string OutlinePropertyPage_PreviewLabel {
            get {
                return ResourceManager.GetString("OutlinePropertyPage_PreviewLabel", resourceCulture);
            }
        }
        
        public static string OutlinePropertyPage_ThicknessLabel {
            get {
                return ResourceManager.GetString("OutlinePropertyPage_ThicknessLabel", resourceCulture);
            }
        }
        
        public static string Output {
            get {
                return ResourceManager.GetString("Output", resourceCulture);
            }
        }
        
        public static string OutputDevicesActionGroup {
            get {
                return ResourceManager.GetString("OutputDevicesActionGroup", resourceCulture);
            }
        }
        
        public static string OutputWindowControl_Clear {
            get {
                return ResourceManager.GetString("OutputWindowControl_Clear", resourceCulture);
            }
        }
        
        public static string OverwriteFilesSetting {
            get {
                return ResourceManager.GetString("OverwriteFilesSetting", resourceCulture);
            }
        }
        
        public static string ParallelTextRotation {
            get {
                return ResourceManager.GetString("ParallelTextRotation", resourceCulture);
            }
        }
        
        public static string ParameterNotAString {
            get {
                return ResourceManager.GetString("ParameterNotAString", resourceCulture);
            }
        }
        
        public static string PathTooLong {
            get {
                return ResourceManager.GetString("PathTooLong", resourceCulture);
            }
        }
        
        public static string PdfBookMarks {
            get {
                return ResourceManager.GetString("PdfBookMarks", resourceCulture);
            }
        }
        
        public static string PdfBookMarksTooltip {
            get {
                return ResourceManager.GetString("PdfBookMarksTooltip", resourceCulture);
            }
        }
        
        public static string PdfFirst {
            get {
                return ResourceManager.GetString("PdfFirst", resourceCulture);
            }
        }
        
        public static string PdfFirstTooltip {
            get {
                return ResourceManager.GetString("PdfFirstTooltip", resourceCulture);
            }
        }
        
        public static string PdfFitToPageWidth {
            get {
                return ResourceManager.GetString("PdfFitToPageWidth", resourceCulture);
            }
        }
        
        public static string PdfFitToPageWidthTooltip {
            get {
                return ResourceManager.GetString("PdfFitToPageWidthTooltip", resourceCulture);
            }
        }
        
        public static string PdfGoto {
            get {
                return ResourceManager.GetString("PdfGoto", resourceCulture);
            }
        }
        
        public static string PdfGotoTooltip {
            get {
                return ResourceManager.GetString("PdfGotoTooltip", resourceCulture);
            }
        }
        
        public static string PdfLast {
            get {
                return ResourceManager.GetString("PdfLast", resourceCulture);
            }
        }
        
        public static string PdfLastTooltip {
            get {
                return ResourceManager.GetString("PdfLastTooltip", resourceCulture);
            }
        }
        
        public static string PdfNext {
            get {
                return ResourceManager.GetString("PdfNext", resourceCulture);
            }
        }
        
        public static string PdfNextTooltip {
            get {
                return ResourceManager.GetString("PdfNextTooltip", resourceCulture);
            }
        }
        
        public static string PdfOpen {
            get {
                return ResourceManager.GetString("PdfOpen", resourceCulture);
            }
        }
        
        public static string PdfOpenTooltip {
            get {
                return ResourceManager.GetString("PdfOpenTooltip", resourceCulture);
            }
        }
        
        public static string PdfPrevious {
            get {
                return ResourceManager.GetString("PdfPrevious", resourceCulture);
            }
        }
        
        public static string PdfPreviousTooltip {
            get {
                return ResourceManager.GetString("PdfPreviousTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerFileName {
            get {
                return ResourceManager.GetString("PdfViewerFileName", resourceCulture);
            }
        }
        
        public static string PdfViewerFileNameTooltip {
            get {
                return ResourceManager.GetString("PdfViewerFileNameTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerrBrowseButtonTooltip {
            get {
                return ResourceManager.GetString("PdfViewerrBrowseButtonTooltip", resourceCulture);
            }
        }
        
        public static string PDFViewerUnselectedText {
            get {
                return ResourceManager.GetString("PDFViewerUnselectedText", resourceCulture);
            }
        }
        
        public static string PdfZoom {
            get {
                return ResourceManager.GetString("PdfZoom", resourceCulture);
            }
        }
        
        public static string PdfZoomTooltip {
            get {
                return ResourceManager.GetString("PdfZoomTooltip", resourceCulture);
            }
        }
        
        public static string PipedError {
            get {
                return ResourceManager.GetString("PipedError", resourceCulture);
            }
        }
        
        public static string PleaseEnterANewName {
            get {
                return ResourceManager.GetString("PleaseEnterANewName", resourceCulture);
            }
        }
        
        public static string Popup {
            get {
                return ResourceManager.GetString("Popup", resourceCulture);
            }
        }
        
        public static string PopupScreenUndoText {
            get {
                return ResourceManager.GetString("PopupScreenUndoText", resourceCulture);
            }
        }
        
        public static string PopupTooltip {
            get {
                return ResourceManager.GetString("PopupTooltip", resourceCulture);
            }
        }
        
        public static string PortNumberError {
            get {
                return ResourceManager.GetString("PortNumberError", resourceCulture);
            }
        }
        
        public static string PortNumberShouldBeAPositiveInteger {
            get {
                return ResourceManager.GetString("PortNumberShouldBeAPositiveInteger", resourceCulture);
            }
        }
        
        public static string PredefinedAddressesText {
            get {
                return ResourceManager.GetString("PredefinedAddressesText", resourceCulture);
            }
        }
        
        public static string PrefixUndoText {
            get {
                return ResourceManager.GetString("PrefixUndoText", resourceCulture);
            }
        }
        
        public static string PreloadScreenUndoText {
            get {
                return ResourceManager.GetString("PreloadScreenUndoText", resourceCulture);
            }
        }
        
        public static string PreparingBuild {
            get {
                return ResourceManager.GetString("PreparingBuild", resourceCulture);
            }
        }
        
        public static string PreparingDirectories {
            get {
                return ResourceManager.GetString("PreparingDirectories", resourceCulture);
            }
        }
        
        public static string PreparingDirectoriesFAILED {
            get {
                return ResourceManager.GetString("PreparingDirectoriesFAILED", resourceCulture);
            }
        }
        
        public static string PreparingImport {
            get {
                return ResourceManager.GetString("PreparingImport", resourceCulture);
            }
        }
        
        public static string PrinterConfiguration {
            get {
                return ResourceManager.GetString("PrinterConfiguration", resourceCulture);
            }
        }
        
        public static string PrinterConfigurationDescription {
            get {
                return ResourceManager.GetString("PrinterConfigurationDescription", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_AlarmsLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_AlarmsLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_BaudRateLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_BaudRateLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_BodyLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_BodyLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_BufferCheckBox {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_BufferCheckBox", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_BufferSettingsExpander {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_BufferSettingsExpander", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_CRLFRadioButton {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_CRLFRadioButton", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_CRRadioButton {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_CRRadioButton", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_CTSRTSRadioButton {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_CTSRTSRadioButton", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_DataBitsLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_DataBitsLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_DefineAlarmFormat {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_DefineAlarmFormat", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_DescriptionText {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_DescriptionText", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_FontSizeLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_FontSizeLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_HandShakeLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_HandShakeLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_LFRadioButton {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_LFRadioButton", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_MaxBufferAlarms {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_MaxBufferAlarms", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_MaxBufferTimeLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_MaxBufferTimeLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_MinutesLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_MinutesLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_NetworkSettingsExpander {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_NetworkSettingsExpander", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_NewLineCharLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_NewLineCharLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_NoneRadioButton {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_NoneRadioButton", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_PageLength {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_PageLength", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_PageLengthLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_PageLengthLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_PageOrientationLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_PageOrientationLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_ParityLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_ParityLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_PasswordLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_PasswordLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_PortNameLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_PortNameLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_PrinterConnectorLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_PrinterConnectorLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_PrinterNamePathLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_PrinterNamePathLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_PrinterTypeLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_PrinterTypeLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_SerialSettingsExpander {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_SerialSettingsExpander", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_StopBitsLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_StopBitsLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_UserNameLabel {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_UserNameLabel", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_XONXOFFRadioButton {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_XONXOFFRadioButton", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPageTitle {
            get {
                return ResourceManager.GetString("PrinterPropertyPageTitle", resourceCulture);
            }
        }
        
        public static string PrioritizableGridView_Arguments {
            get {
                return ResourceManager.GetString("PrioritizableGridView_Arguments", resourceCulture);
            }
        }
        
        public static string PrioritizableGridView_CommandTypes {
            get {
                return ResourceManager.GetString("PrioritizableGridView_CommandTypes", resourceCulture);
            }
        }
        
        public static string ProblemsToCreateActionOrSetActionProperties {
            get {
                return ResourceManager.GetString("ProblemsToCreateActionOrSetActionProperties", resourceCulture);
            }
        }
        
        public static string ProblemsWithCreatingDatatag {
            get {
                return ResourceManager.GetString("ProblemsWithCreatingDatatag", resourceCulture);
            }
        }
        
        public static string ProjectAlreadyExistsReplaceIt {
            get {
                return ResourceManager.GetString("ProjectAlreadyExistsReplaceIt", resourceCulture);
            }
        }
        
        public static string ProjectConversion {
            get {
                return ResourceManager.GetString("ProjectConversion", resourceCulture);
            }
        }
        
        public static string ProjectDirectoryIsLongerThanCharacters {
            get {
                return ResourceManager.GetString("ProjectDirectoryIsLongerThanCharacters", resourceCulture);
            }
        }
        
        public static string ProjectDoesNotAllowMultipleProjectItemsOfThisType {
            get {
                return ResourceManager.GetString("ProjectDoesNotAllowMultipleProjectItemsOfThisType", resourceCulture);
            }
        }
        
        public static string ProjectFileMustExist {
            get {
                return ResourceManager.GetString("ProjectFileMustExist", resourceCulture);
            }
        }
        
        public static string ProjectFilesAsSource {
            get {
                return ResourceManager.GetString("ProjectFilesAsSource", resourceCulture);
            }
        }
        
        public static string ProjectFilesAsSourceTooltip {
            get {
                return ResourceManager.GetString("ProjectFilesAsSourceTooltip", resourceCulture);
            }
        }
        
        public static string ProjectFilesComboBoxUnselectedText {
            get {
                return ResourceManager.GetString("ProjectFilesComboBoxUnselectedText", resourceCulture);
            }
        }
        
        public static string ProjectHasAnOldNameForGlobalControllerMustBeUpdated {
            get {
                return ResourceManager.GetString("ProjectHasAnOldNameForGlobalControllerMustBeUpdated", resourceCulture);
            }
        }
        
        public static string ProjectHasHigherVersionThanDesigner {
            get {
                return ResourceManager.GetString("ProjectHasHigherVersionThanDesigner", resourceCulture);
            }
        }
        
        public static string ProjectItemAlreadyExists {
            get {
                return ResourceManager.GetString("ProjectItemAlreadyExists", resourceCulture);
            }
        }
        
        public static string ProjectItemNameCannotBeNullOrEmpty {
            get {
                return ResourceManager.GetString("ProjectItemNameCannotBeNullOrEmpty", resourceCulture);
            }
        }
        
        public static string ProjectItemWithThatNameAlreadyExists {
            get {
                return ResourceManager.GetString("ProjectItemWithThatNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string ProjectLocation_BrowseButton {
            get {
                return ResourceManager.GetString("ProjectLocation_BrowseButton", resourceCulture);
            }
        }
        
        public static string ProjectLocation_LocationLabel {
            get {
                return ResourceManager.GetString("ProjectLocation_LocationLabel", resourceCulture);
            }
        }
        
        public static string ProjectLocation_NameLabel {
            get {
                return ResourceManager.GetString("ProjectLocation_NameLabel", resourceCulture);
            }
        }
        
        public static string ProjectLocation_SolutionNameLabel {
            get {
                return ResourceManager.GetString("ProjectLocation_SolutionNameLabel", resourceCulture);
            }
        }
        
        public static string ProjectLocationObjectIsNotOfTypeProjectLocationSceneBase {
            get {
                return ResourceManager.GetString("ProjectLocationObjectIsNotOfTypeProjectLocationSceneBase", resourceCulture);
            }
        }
        
        public static string ProjectManager_CloseProject {
            get {
                return ResourceManager.GetString("ProjectManager_CloseProject", resourceCulture);
            }
        }
        
        public static string ProjectManager_Import {
            get {
                return ResourceManager.GetString("ProjectManager_Import", resourceCulture);
            }
        }
        
        public static string ProjectManager_ItWasImpossibleToImportFile {
            get {
                return ResourceManager.GetString("ProjectManager_ItWasImpossibleToImportFile", resourceCulture);
            }
        }
        
        public static string ProjectManager_NewProject {
            get {
                return ResourceManager.GetString("ProjectManager_NewProject", resourceCulture);
            }
        }
        
        public static string ProjectManager_OpenProject {
            get {
                return ResourceManager.GetString("ProjectManager_OpenProject", resourceCulture);
            }
        }
        
        public static string ProjectManager_SaveProject {
            get {
                return ResourceManager.GetString("ProjectManager_SaveProject", resourceCulture);
            }
        }
        
        public static string ProjectManager_SaveProjectAs {
            get {
                return ResourceManager.GetString("ProjectManager_SaveProjectAs", resourceCulture);
            }
        }
        
        public static string ProjectManager_UnsupportedProject {
            get {
                return ResourceManager.GetString("ProjectManager_UnsupportedProject", resourceCulture);
            }
        }
        
        public static string ProjectManagerImport_SaveProject {
            get {
                return ResourceManager.GetString("ProjectManagerImport_SaveProject", resourceCulture);
            }
        }
        
        public static string ProjectManagerWindowTitle {
            get {
                return ResourceManager.GetString("ProjectManagerWindowTitle", resourceCulture);
            }
        }
        
        public static string ProjectMustBeConvertedToBeOpenedInThisVersionOfDesigner {
            get {
                return ResourceManager.GetString("ProjectMustBeConvertedToBeOpenedInThisVersionOfDesigner", resourceCulture);
            }
        }
        
        public static string ProjectNameMustNotBeTheSameAsADesigner {
            get {
                return ResourceManager.GetString("ProjectNameMustNotBeTheSameAsADesigner", resourceCulture);
            }
        }
        
        public static string ProjectNameMustNotBeTheSameAsADesignerItem {
            get {
                return ResourceManager.GetString("ProjectNameMustNotBeTheSameAsADesignerItem", resourceCulture);
            }
        }
        
        public static string ProjectNameWithPathIsLongerThanCharacters {
            get {
                return ResourceManager.GetString("ProjectNameWithPathIsLongerThanCharacters", resourceCulture);
            }
        }
        
        public static string ProjectNotFound {
            get {
                return ResourceManager.GetString("ProjectNotFound", resourceCulture);
            }
        }
        
        public static string ProjectSaveAsFAILED {
            get {
                return ResourceManager.GetString("ProjectSaveAsFAILED", resourceCulture);
            }
        }
        
        public static string ProjectSizeToolStripLabel_ProjectSize {
            get {
                return ResourceManager.GetString("ProjectSizeToolStripLabel_ProjectSize", resourceCulture);
            }
        }
        
        public static string ProjectSizeToolStripLabel_TerminalAndMemoryCardSize {
            get {
                return ResourceManager.GetString("ProjectSizeToolStripLabel_TerminalAndMemoryCardSize", resourceCulture);
            }
        }
        
        public static string ProjectSizeToolStripLabel_TerminalMemorySize {
            get {
                return ResourceManager.GetString("ProjectSizeToolStripLabel_TerminalMemorySize", resourceCulture);
            }
        }
        
        public static string ProjectTransferWindow_Abort {
            get {
                return ResourceManager.GetString("ProjectTransferWindow_Abort", resourceCulture);
            }
        }
        
        public static string ProjectTransferWindow_Backup {
            get {
                return ResourceManager.GetString("ProjectTransferWindow_Backup", resourceCulture);
            }
        }
        
        public static string ProjectUpdate {
            get {
                return ResourceManager.GetString("ProjectUpdate", resourceCulture);
            }
        }
        
        public static string PropertyDialog_ApplyButton {
            get {
                return ResourceManager.GetString("PropertyDialog_ApplyButton", resourceCulture);
            }
        }
        
        public static string PropertyDialog_CancelButton {
            get {
                return ResourceManager.GetString("PropertyDialog_CancelButton", resourceCulture);
            }
        }
        
        public static string PropertyDialog_OKButton {
            get {
                return ResourceManager.GetString("PropertyDialog_OKButton", resourceCulture);
            }
        }
        
        public static string PropertyGridTool_PropertyGrid {
            get {
                return ResourceManager.GetString("PropertyGridTool_PropertyGrid", resourceCulture);
            }
        }
        
        public static string PropertySheetTitle {
            get {
                return ResourceManager.GetString("PropertySheetTitle", resourceCulture);
            }
        }
        
        public static string PropertyTag_EditBlinkDynamics {
            get {
                return ResourceManager.GetString("PropertyTag_EditBlinkDynamics", resourceCulture);
            }
        }
        
        public static string PropertyValueInvalidEntry {
            get {
                return ResourceManager.GetString("PropertyValueInvalidEntry", resourceCulture);
            }
        }
        
        public static string QueueLengthError {
            get {
                return ResourceManager.GetString("QueueLengthError", resourceCulture);
            }
        }
        
        public static string QueueLengthShouldBeAPositiveInteger {
            get {
                return ResourceManager.GetString("QueueLengthShouldBeAPositiveInteger", resourceCulture);
            }
        }
        
        public static string QuickStyleRaisedSolidFillTooltip {
            get {
                return ResourceManager.GetString("QuickStyleRaisedSolidFillTooltip", resourceCulture);
            }
        }
        
        public static string QuickStyleSunkenSolidFillTooltip {
            get {
                return ResourceManager.GetString("QuickStyleSunkenSolidFillTooltip", resourceCulture);
            }
        }
        
        public static string QuickStyleThickBorderWhiteFillTooltip {
            get {
                return ResourceManager.GetString("QuickStyleThickBorderWhiteFillTooltip", resourceCulture);
            }
        }
        
        public static string QuickStyleThickDarkerBorderSolidFillTooltip {
            get {
                return ResourceManager.GetString("QuickStyleThickDarkerBorderSolidFillTooltip", resourceCulture);
            }
        }
        
        public static string QuickStyleThinBorderDarkGradientFillTooltip {
            get {
                return ResourceManager.GetString("QuickStyleThinBorderDarkGradientFillTooltip", resourceCulture);
            }
        }
        
        public static string QuickStyleThinBorderLightGradientFillTooltip {
            get {
                return ResourceManager.GetString("QuickStyleThinBorderLightGradientFillTooltip", resourceCulture);
            }
        }
        
        public static string QuickStyleTooltip {
            get {
                return ResourceManager.GetString("QuickStyleTooltip", resourceCulture);
            }
        }
        
        public static string QuickStyleToolTipCaprion {
            get {
                return ResourceManager.GetString("QuickStyleToolTipCaprion", resourceCulture);
            }
        }
        
        public static string QuickStyleUndoText {
            get {
                return ResourceManager.GetString("QuickStyleUndoText", resourceCulture);
            }
        }
        
        public static string RawDynamicsEditorDescriptionText {
            get {
                return ResourceManager.GetString("RawDynamicsEditorDescriptionText", resourceCulture);
            }
        }
        
        public static string RawDynamicsEditorText {
            get {
                return ResourceManager.GetString("RawDynamicsEditorText", resourceCulture);
            }
        }
        
        public static string RecipeActionEditor_SelectRecipeData {
            get {
                return ResourceManager.GetString("RecipeActionEditor_SelectRecipeData", resourceCulture);
            }
        }
        
        public static string RecipeActionEditor_SelectRecipeStructure {
            get {
                return ResourceManager.GetString("RecipeActionEditor_SelectRecipeStructure", resourceCulture);
            }
        }
        
        public static string RecipeActionGroup {
            get {
                return ResourceManager.GetString("RecipeActionGroup", resourceCulture);
            }
        }
        
        public static string RecipeDataHelpString {
            get {
                return ResourceManager.GetString("RecipeDataHelpString", resourceCulture);
            }
        }
        
        public static string RecipeDesignerView_TheValueIsNotUnique {
            get {
                return ResourceManager.GetString("RecipeDesignerView_TheValueIsNotUnique", resourceCulture);
            }
        }
        
        public static string RecipeItemHelpString {
            get {
                return ResourceManager.GetString("RecipeItemHelpString", resourceCulture);
            }
        }
        
        public static string RedoButton {
            get {
                return ResourceManager.GetString("RedoButton", resourceCulture);
            }
        }
        
        public static string RedoButtonTooltip {
            get {
                return ResourceManager.GetString("RedoButtonTooltip", resourceCulture);
            }
        }
        
        public static string Reference {
            get {
                return ResourceManager.GetString("Reference", resourceCulture);
            }
        }
        
        public static string Region {
            get {
                return ResourceManager.GetString("Region", resourceCulture);
            }
        }
        
        public static string RegionToolTip {
            get {
                return ResourceManager.GetString("RegionToolTip", resourceCulture);
            }
        }
        
        public static string Registration_ContinueButton {
            get {
                return ResourceManager.GetString("Registration_ContinueButton", resourceCulture);
            }
        }
        
        public static string Registration_RegisterOnline {
            get {
                return ResourceManager.GetString("Registration_RegisterOnline", resourceCulture);
            }
        }
        
        public static string Registration_RegistrationText {
            get {
                return ResourceManager.GetString("Registration_RegistrationText", resourceCulture);
            }
        }
        
        public static string Registration_RegistrationTrialText {
            get {
                return ResourceManager.GetString("Registration_RegistrationTrialText", resourceCulture);
            }
        }
        
        public static string RegistrationService_NotSupportedInTrial {
            get {
                return ResourceManager.GetString("RegistrationService_NotSupportedInTrial", resourceCulture);
            }
        }
        
        public static string RegistrationService_TrialDaysLeft {
            get {
                return ResourceManager.GetString("RegistrationService_TrialDaysLeft", resourceCulture);
            }
        }
        
        public static string RegistrationService_TrialExpired {
            get {
                return ResourceManager.GetString("RegistrationService_TrialExpired", resourceCulture);
            }
        }
        
        public static string ReloadProject {
            get {
                return ResourceManager.GetString("ReloadProject", resourceCulture);
            }
        }
        
        public static string RemoveDynamicsUndoAction {
            get {
                return ResourceManager.GetString("RemoveDynamicsUndoAction", resourceCulture);
            }
        }
        
        public static string RemoveUnusedImages {
            get {
                return ResourceManager.GetString("RemoveUnusedImages", resourceCulture);
            }
        }
        
        public static string RemovingUnusedSymbols {
            get {
                return ResourceManager.GetString("RemovingUnusedSymbols", resourceCulture);
            }
        }
        
        public static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }
        
        public static string RenameErrorMsgBoxText {
            get {
                return ResourceManager.GetString("RenameErrorMsgBoxText", resourceCulture);
            }
        }
        
        public static string RenameFromTo {
            get {
                return ResourceManager.GetString("RenameFromTo", resourceCulture);
            }
        }
        
        public static string RenameProject {
            get {
                return ResourceManager.GetString("RenameProject", resourceCulture);
            }
        }
        
        public static string RenameProjectQuery {
            get {
                return ResourceManager.GetString("RenameProjectQuery", resourceCulture);
            }
        }
        
        public static string RenameSelectedGroup {
            get {
                return ResourceManager.GetString("RenameSelectedGroup", resourceCulture);
            }
        }
        
        public static string RenameSelectedGroupErrorMessage {
            get {
                return ResourceManager.GetString("RenameSelectedGroupErrorMessage", resourceCulture);
            }
        }
        
        public static string RenameUndoText {
            get {
                return ResourceManager.GetString("RenameUndoText", resourceCulture);
            }
        }
        
        public static string RenamingProgressDescription {
            get {
                return ResourceManager.GetString("RenamingProgressDescription", resourceCulture);
            }
        }
        
        public static string ReservedNameErrorMessage {
            get {
                return ResourceManager.GetString("ReservedNameErrorMessage", resourceCulture);
            }
        }
        
        public static string ResetSizeUndoText {
            get {
                return ResourceManager.GetString("ResetSizeUndoText", resourceCulture);
            }
        }
        
        public static string ResetTag {
            get {
                return ResourceManager.GetString("ResetTag", resourceCulture);
            }
        }
        
        public static string ResetTagDescription {
            get {
                return ResourceManager.GetString("ResetTagDescription", resourceCulture);
            }
        }
        
        public static string ResourceToolWindowTitle {
            get {
                return ResourceManager.GetString("ResourceToolWindowTitle", resourceCulture);
            }
        }
        
        public static string ResultDialogDescription {
            get {
                return ResourceManager.GetString("ResultDialogDescription", resourceCulture);
            }
        }
    }
}
