namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    public partial class TextsIde {
        
        public static string ButtonImageAlignmentSuperTooltipHeader {
            get {
                return ResourceManager.GetString("ButtonImageAlignmentSuperTooltipHeader", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_AlignBottom {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_AlignBottom", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_AlignLeft {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_AlignLeft", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_AlignRight {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_AlignRight", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_AlignTop {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_AlignTop", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_AutoHeightButton {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_AutoHeightButton", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_AutoWidthButton {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_AutoWidthButton", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_HeightText {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_HeightText", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_HorizontalAlignmentText {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_HorizontalAlignmentText", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_InternalMarginGroupBox {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_InternalMarginGroupBox", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_LockARCheckBox {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_LockARCheckBox", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_StretchImageCheckBox {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_StretchImageCheckBox", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_TransparentCheckBox {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_TransparentCheckBox", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_VerticalAlignmentText {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_VerticalAlignmentText", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPage_WidthText {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPage_WidthText", resourceCulture);
            }
        }
        
        public static string ButtonImagePropertyPageTitle {
            get {
                return ResourceManager.GetString("ButtonImagePropertyPageTitle", resourceCulture);
            }
        }
        
        public static string ButtonTextPropertyPage_AlignBottom {
            get {
                return ResourceManager.GetString("ButtonTextPropertyPage_AlignBottom", resourceCulture);
            }
        }
        
        public static string ButtonTextPropertyPage_AlignLeft {
            get {
                return ResourceManager.GetString("ButtonTextPropertyPage_AlignLeft", resourceCulture);
            }
        }
        
        public static string ButtonTextPropertyPage_AlignRight {
            get {
                return ResourceManager.GetString("ButtonTextPropertyPage_AlignRight", resourceCulture);
            }
        }
        
        public static string ButtonTextPropertyPage_AlignTop {
            get {
                return ResourceManager.GetString("ButtonTextPropertyPage_AlignTop", resourceCulture);
            }
        }
        
        public static string ButtonTextPropertyPage_HorizontalAlignmentText {
            get {
                return ResourceManager.GetString("ButtonTextPropertyPage_HorizontalAlignmentText", resourceCulture);
            }
        }
        
        public static string ButtonTextPropertyPage_InternalMarginHeader {
            get {
                return ResourceManager.GetString("ButtonTextPropertyPage_InternalMarginHeader", resourceCulture);
            }
        }
        
        public static string ButtonTextPropertyPage_VerticalAlignmentText {
            get {
                return ResourceManager.GetString("ButtonTextPropertyPage_VerticalAlignmentText", resourceCulture);
            }
        }
        
        public static string ButtonTextPropertyPageTitle {
            get {
                return ResourceManager.GetString("ButtonTextPropertyPageTitle", resourceCulture);
            }
        }
        
        public static string ByWeldera {
            get {
                return ResourceManager.GetString("ByWeldera", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CanConvertStringMsgBoxCaption {
            get {
                return ResourceManager.GetString("CanConvertStringMsgBoxCaption", resourceCulture);
            }
        }
        
        public static string CanNotAddAComponentToItself {
            get {
                return ResourceManager.GetString("CanNotAddAComponentToItself", resourceCulture);
            }
        }
        
        public static string CannotFind {
            get {
                return ResourceManager.GetString("CannotFind", resourceCulture);
            }
        }
        
        public static string CaptionTextHelper_Trial {
            get {
                return ResourceManager.GetString("CaptionTextHelper_Trial", resourceCulture);
            }
        }
        
        public static string ChangeActiveControllers {
            get {
                return ResourceManager.GetString("ChangeActiveControllers", resourceCulture);
            }
        }
        
        public static string ChangeActiveControllersDescription {
            get {
                return ResourceManager.GetString("ChangeActiveControllersDescription", resourceCulture);
            }
        }
        
        public static string ChangeDrivers_Aborted {
            get {
                return ResourceManager.GetString("ChangeDrivers_Aborted", resourceCulture);
            }
        }
        
        public static string ChangeDrivers_DialogWindowTitle {
            get {
                return ResourceManager.GetString("ChangeDrivers_DialogWindowTitle", resourceCulture);
            }
        }
        
        public static string ChangeDrivers_GroupBoxText {
            get {
                return ResourceManager.GetString("ChangeDrivers_GroupBoxText", resourceCulture);
            }
        }
        
        public static string ChangeDrivers_NewDrivers {
            get {
                return ResourceManager.GetString("ChangeDrivers_NewDrivers", resourceCulture);
            }
        }
        
        public static string ChangeDrivers_NotAllDriversUpdated {
            get {
                return ResourceManager.GetString("ChangeDrivers_NotAllDriversUpdated", resourceCulture);
            }
        }
        
        public static string ChangeDrivers_OldDrivers {
            get {
                return ResourceManager.GetString("ChangeDrivers_OldDrivers", resourceCulture);
            }
        }
        
        public static string ChangeDrivers_SelectDriverButtonText {
            get {
                return ResourceManager.GetString("ChangeDrivers_SelectDriverButtonText", resourceCulture);
            }
        }
        
        public static string ChangeDrivers_TransformationAborted {
            get {
                return ResourceManager.GetString("ChangeDrivers_TransformationAborted", resourceCulture);
            }
        }
        
        public static string ChangePanelNewSizeDiffer {
            get {
                return ResourceManager.GetString("ChangePanelNewSizeDiffer", resourceCulture);
            }
        }
        
        public static string ChangePanelTransformationVerification {
            get {
                return ResourceManager.GetString("ChangePanelTransformationVerification", resourceCulture);
            }
        }
        
        public static string ChangePanelTypeAutomaticallySave {
            get {
                return ResourceManager.GetString("ChangePanelTypeAutomaticallySave", resourceCulture);
            }
        }
        
        public static string ChangePanelTypeHeader {
            get {
                return ResourceManager.GetString("ChangePanelTypeHeader", resourceCulture);
            }
        }
        
        public static string ChangePanelTypeNoUndo {
            get {
                return ResourceManager.GetString("ChangePanelTypeNoUndo", resourceCulture);
            }
        }
        
        public static string ChangeScreenSizeHeader {
            get {
                return ResourceManager.GetString("ChangeScreenSizeHeader", resourceCulture);
            }
        }
        
        public static string ChooseATerminalFromWhichYouWantToBackupTheDatabase {
            get {
                return ResourceManager.GetString("ChooseATerminalFromWhichYouWantToBackupTheDatabase", resourceCulture);
            }
        }
        
        public static string CircularDependenciesBackgroundScreen {
            get {
                return ResourceManager.GetString("CircularDependenciesBackgroundScreen", resourceCulture);
            }
        }
        
        public static string ClearNonVolatileValues {
            get {
                return ResourceManager.GetString("ClearNonVolatileValues", resourceCulture);
            }
        }
        
        public static string ClearNonVolatileValuesDescription {
            get {
                return ResourceManager.GetString("ClearNonVolatileValuesDescription", resourceCulture);
            }
        }
        
        public static string Click {
            get {
                return ResourceManager.GetString("Click", resourceCulture);
            }
        }
        
        public static string ClickTheAddPrinterLinkToAddANewPrinter {
            get {
                return ResourceManager.GetString("ClickTheAddPrinterLinkToAddANewPrinter", resourceCulture);
            }
        }
        
        public static string CloseApplication {
            get {
                return ResourceManager.GetString("CloseApplication", resourceCulture);
            }
        }
        
        public static string CloseApplicationDescription {
            get {
                return ResourceManager.GetString("CloseApplicationDescription", resourceCulture);
            }
        }
        
        public static string CloseScreen {
            get {
                return ResourceManager.GetString("CloseScreen", resourceCulture);
            }
        }
        
        public static string CloseScreenDescription {
            get {
                return ResourceManager.GetString("CloseScreenDescription", resourceCulture);
            }
        }
        
        public static string ColorDynamicsEditorText {
            get {
                return ResourceManager.GetString("ColorDynamicsEditorText", resourceCulture);
            }
        }
        
        public static string ColorPicker_ApplyButton {
            get {
                return ResourceManager.GetString("ColorPicker_ApplyButton", resourceCulture);
            }
        }
        
        public static string ColorPicker_BText {
            get {
                return ResourceManager.GetString("ColorPicker_BText", resourceCulture);
            }
        }
        
        public static string ColorPicker_ColorResourcesTabHeader {
            get {
                return ResourceManager.GetString("ColorPicker_ColorResourcesTabHeader", resourceCulture);
            }
        }
        
        public static string ColorPicker_ColorsHeader {
            get {
                return ResourceManager.GetString("ColorPicker_ColorsHeader", resourceCulture);
            }
        }
        
        public static string ColorPicker_EditorTabHeader {
            get {
                return ResourceManager.GetString("ColorPicker_EditorTabHeader", resourceCulture);
            }
        }
        
        public static string ColorPicker_GText {
            get {
                return ResourceManager.GetString("ColorPicker_GText", resourceCulture);
            }
        }
        
        public static string ColorPicker_RText {
            get {
                return ResourceManager.GetString("ColorPicker_RText", resourceCulture);
            }
        }
        
        public static string ColorSettingsHeader {
            get {
                return ResourceManager.GetString("ColorSettingsHeader", resourceCulture);
            }
        }
        
        public static string ColorText {
            get {
                return ResourceManager.GetString("ColorText", resourceCulture);
            }
        }
        
        public static string ColorUndoText {
            get {
                return ResourceManager.GetString("ColorUndoText", resourceCulture);
            }
        }
        
        public static string ColumnHeaderEmptyMsgBoxCaption {
            get {
                return ResourceManager.GetString("ColumnHeaderEmptyMsgBoxCaption", resourceCulture);
            }
        }
        
        public static string ColumnHeaderEmptyMsgBoxText {
            get {
                return ResourceManager.GetString("ColumnHeaderEmptyMsgBoxText", resourceCulture);
            }
        }
        
        public static string ColumnHeaderExistsMsgBoxCaption {
            get {
                return ResourceManager.GetString("ColumnHeaderExistsMsgBoxCaption", resourceCulture);
            }
        }
        
        public static string ColumnHeaderExistsMsgBoxText {
            get {
                return ResourceManager.GetString("ColumnHeaderExistsMsgBoxText", resourceCulture);
            }
        }
        
        public static string CommandAlignBottom {
            get {
                return ResourceManager.GetString("CommandAlignBottom", resourceCulture);
            }
        }
        
        public static string CommandAlignCenter {
            get {
                return ResourceManager.GetString("CommandAlignCenter", resourceCulture);
            }
        }
        
        public static string CommandAlignLeft {
            get {
                return ResourceManager.GetString("CommandAlignLeft", resourceCulture);
            }
        }
        
        public static string CommandAlignMiddle {
            get {
                return ResourceManager.GetString("CommandAlignMiddle", resourceCulture);
            }
        }
        
        public static string CommandAlignRight {
            get {
                return ResourceManager.GetString("CommandAlignRight", resourceCulture);
            }
        }
        
        public static string CommandAlignTop {
            get {
                return ResourceManager.GetString("CommandAlignTop", resourceCulture);
            }
        }
        
        public static string CommandBringForward {
            get {
                return ResourceManager.GetString("CommandBringForward", resourceCulture);
            }
        }
        
        public static string CommandBringToFront {
            get {
                return ResourceManager.GetString("CommandBringToFront", resourceCulture);
            }
        }
        
        public static string CommandClearDefault {
            get {
                return ResourceManager.GetString("CommandClearDefault", resourceCulture);
            }
        }
        
        public static string CommandDistributeHorizontally {
            get {
                return ResourceManager.GetString("CommandDistributeHorizontally", resourceCulture);
            }
        }
        
        public static string CommandDistributeVertically {
            get {
                return ResourceManager.GetString("CommandDistributeVertically", resourceCulture);
            }
        }
        
        public static string CommandEditDynamics {
            get {
                return ResourceManager.GetString("CommandEditDynamics", resourceCulture);
            }
        }
        
        public static string CommandEditPoints {
            get {
                return ResourceManager.GetString("CommandEditPoints", resourceCulture);
            }
        }
        
        public static string CommandGroup {
            get {
                return ResourceManager.GetString("CommandGroup", resourceCulture);
            }
        }
        
        public static string CommandHideSelection {
            get {
                return ResourceManager.GetString("CommandHideSelection", resourceCulture);
            }
        }
        
        public static string CommandLoadDefault {
            get {
                return ResourceManager.GetString("CommandLoadDefault", resourceCulture);
            }
        }
        
        public static string CommandLockSelection {
            get {
                return ResourceManager.GetString("CommandLockSelection", resourceCulture);
            }
        }
        
        public static string CommandMakeSameHeight {
            get {
                return ResourceManager.GetString("CommandMakeSameHeight", resourceCulture);
            }
        }
        
        public static string CommandMakeSameSize {
            get {
                return ResourceManager.GetString("CommandMakeSameSize", resourceCulture);
            }
        }
        
        public static string CommandMakeSameWidth {
            get {
                return ResourceManager.GetString("CommandMakeSameWidth", resourceCulture);
            }
        }
        
        public static string CommandRegroup {
            get {
                return ResourceManager.GetString("CommandRegroup", resourceCulture);
            }
        }
        
        public static string CommandRename {
            get {
                return ResourceManager.GetString("CommandRename", resourceCulture);
            }
        }
        
        public static string CommandResetPropertyValue {
            get {
                return ResourceManager.GetString("CommandResetPropertyValue", resourceCulture);
            }
        }
        
        public static string CommandSaveDefault {
            get {
                return ResourceManager.GetString("CommandSaveDefault", resourceCulture);
            }
        }
        
        public static string CommandSaveScreenAsTemplate {
            get {
                return ResourceManager.GetString("CommandSaveScreenAsTemplate", resourceCulture);
            }
        }
        
        public static string CommandSendBackward {
            get {
                return ResourceManager.GetString("CommandSendBackward", resourceCulture);
            }
        }
        
        public static string CommandSendToBack {
            get {
                return ResourceManager.GetString("CommandSendToBack", resourceCulture);
            }
        }
        
        public static string CommandSetAsStartupScreen {
            get {
                return ResourceManager.GetString("CommandSetAsStartupScreen", resourceCulture);
            }
        }
        
        public static string CommandShowGridPopup {
            get {
                return ResourceManager.GetString("CommandShowGridPopup", resourceCulture);
            }
        }
        
        public static string CommandShowHidePanelFrame {
            get {
                return ResourceManager.GetString("CommandShowHidePanelFrame", resourceCulture);
            }
        }
        
        public static string CommandShowInfo {
            get {
                return ResourceManager.GetString("CommandShowInfo", resourceCulture);
            }
        }
        
        public static string CommandShowPropertygrid {
            get {
                return ResourceManager.GetString("CommandShowPropertygrid", resourceCulture);
            }
        }
        
        public static string CommandUngroup {
            get {
                return ResourceManager.GetString("CommandUngroup", resourceCulture);
            }
        }
        
        public static string Component {
            get {
                return ResourceManager.GetString("Component", resourceCulture);
            }
        }
        
        public static string ComponentCategory {
            get {
                return ResourceManager.GetString("ComponentCategory", resourceCulture);
            }
        }
        
        public static string ComponentLibrary {
            get {
                return ResourceManager.GetString("ComponentLibrary", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_AddComponentMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_AddComponentMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_AddFileMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_AddFileMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_AddImageMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_AddImageMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_CopyComponentsMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_CopyComponentsMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_CutComponentsMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_CutComponentsMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_DeleteAllFilesMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_DeleteAllFilesMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_DeleteComponentsMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_DeleteComponentsMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_DeleteMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_DeleteMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_NewMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_NewMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_PasteComponentsMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_PasteComponentsMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_RemoveUnusedImagesMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_RemoveUnusedImagesMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_RenameComponentsMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_RenameComponentsMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_RenameMenuItem {
            get {
                return ResourceManager.GetString("ComponentLibrary_RenameMenuItem", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_SearchTextBoxEmptyText {
            get {
                return ResourceManager.GetString("ComponentLibrary_SearchTextBoxEmptyText", resourceCulture);
            }
        }
        
        public static string ComponentLibrary_SearchTextBoxToolTip {
            get {
                return ResourceManager.GetString("ComponentLibrary_SearchTextBoxToolTip", resourceCulture);
            }
        }
        
        public static string ComponentsMustHaveAName {
            get {
                return ResourceManager.GetString("ComponentsMustHaveAName", resourceCulture);
            }
        }
        
        public static string ComSerialInterface {
            get {
                return ResourceManager.GetString("ComSerialInterface", resourceCulture);
            }
        }
        
        public static string ComSerialInterfaceTooltip {
            get {
                return ResourceManager.GetString("ComSerialInterfaceTooltip", resourceCulture);
            }
        }
        
        public static string ConfirmReplace {
            get {
                return ResourceManager.GetString("ConfirmReplace", resourceCulture);
            }
        }
        
        public static string Conflict {
            get {
                return ResourceManager.GetString("Conflict", resourceCulture);
            }
        }
        
        public static string ConnectedTo {
            get {
                return ResourceManager.GetString("ConnectedTo", resourceCulture);
            }
        }
        
        public static string ControlBrowser_NoValidControls {
            get {
                return ResourceManager.GetString("ControlBrowser_NoValidControls", resourceCulture);
            }
        }
        
        public static string ControlBrowser_WindowTitle {
            get {
                return ResourceManager.GetString("ControlBrowser_WindowTitle", resourceCulture);
            }
        }
        
        public static string ControlBrowserControl_HeaderAssemblyName {
            get {
                return ResourceManager.GetString("ControlBrowserControl_HeaderAssemblyName", resourceCulture);
            }
        }
        
        public static string ControlBrowserControl_HeaderLocation {
            get {
                return ResourceManager.GetString("ControlBrowserControl_HeaderLocation", resourceCulture);
            }
        }
        
        public static string ControlBrowserControl_HeaderName {
            get {
                return ResourceManager.GetString("ControlBrowserControl_HeaderName", resourceCulture);
            }
        }
        
        public static string ControlBrowserControl_HeaderNameSpace {
            get {
                return ResourceManager.GetString("ControlBrowserControl_HeaderNameSpace", resourceCulture);
            }
        }
        
        public static string ControllerActionGroup {
            get {
                return ResourceManager.GetString("ControllerActionGroup", resourceCulture);
            }
        }
        
        public static string ControllerExportTagList {
            get {
                return ResourceManager.GetString("ControllerExportTagList", resourceCulture);
            }
        }
        
        public static string ControllerExportTagListTooltip {
            get {
                return ResourceManager.GetString("ControllerExportTagListTooltip", resourceCulture);
            }
        }
        
        public static string ControllerHelpString {
            get {
                return ResourceManager.GetString("ControllerHelpString", resourceCulture);
            }
        }
        
        public static string ControllerImportTagList {
            get {
                return ResourceManager.GetString("ControllerImportTagList", resourceCulture);
            }
        }
        
        public static string ControllerImportTagListTooltip {
            get {
                return ResourceManager.GetString("ControllerImportTagListTooltip", resourceCulture);
            }
        }
        
        public static string ControllerNameAlreadyExists {
            get {
                return ResourceManager.GetString("ControllerNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string ControllerProjectItemChooseController {
            get {
                return ResourceManager.GetString("ControllerProjectItemChooseController", resourceCulture);
            }
        }
        
        public static string ControllerProjectItemDriverSettings {
            get {
                return ResourceManager.GetString("ControllerProjectItemDriverSettings", resourceCulture);
            }
        }
        
        public static string ControllersControlController {
            get {
                return ResourceManager.GetString("ControllersControlController", resourceCulture);
            }
        }
        
        public static string ControllerSelection_BrowseButton {
            get {
                return ResourceManager.GetString("ControllerSelection_BrowseButton", resourceCulture);
            }
        }
        
        public static string ControllerSelection_CancelButton {
            get {
                return ResourceManager.GetString("ControllerSelection_CancelButton", resourceCulture);
            }
        }
        
        public static string ControllerSelection_ChooseControllerText {
            get {
                return ResourceManager.GetString("ControllerSelection_ChooseControllerText", resourceCulture);
            }
        }
        
        public static string ControllerSelection_ChooseMenuItemText {
            get {
                return ResourceManager.GetString("ControllerSelection_ChooseMenuItemText", resourceCulture);
            }
        }
        
        public static string ControllerSelection_ControllersRadioButton {
            get {
                return ResourceManager.GetString("ControllerSelection_ControllersRadioButton", resourceCulture);
            }
        }
        
        public static string ControllerSelection_ExternalOPCRadioButton {
            get {
                return ResourceManager.GetString("ControllerSelection_ExternalOPCRadioButton", resourceCulture);
            }
        }
        
        public static string ControllerSelection_LocalHostRadioButton {
            get {
                return ResourceManager.GetString("ControllerSelection_LocalHostRadioButton", resourceCulture);
            }
        }
        
        public static string ControllerSelection_OKButton {
            get {
                return ResourceManager.GetString("ControllerSelection_OKButton", resourceCulture);
            }
        }
        
        public static string ControllerSelection_OPCServerLabel {
            get {
                return ResourceManager.GetString("ControllerSelection_OPCServerLabel", resourceCulture);
            }
        }
        
        public static string ControllerSelection_RemoteServerRadioButton {
            get {
                return ResourceManager.GetString("ControllerSelection_RemoteServerRadioButton", resourceCulture);
            }
        }
        
        public static string ControllerSelection_SelectBrand {
            get {
                return ResourceManager.GetString("ControllerSelection_SelectBrand", resourceCulture);
            }
        }
        
        public static string ControllerSelection_SelectProtocol {
            get {
                return ResourceManager.GetString("ControllerSelection_SelectProtocol", resourceCulture);
            }
        }
        
        public static string ControllerSettings {
            get {
                return ResourceManager.GetString("ControllerSettings", resourceCulture);
            }
        }
        
        public static string ControllerSettingsTooltip {
            get {
                return ResourceManager.GetString("ControllerSettingsTooltip", resourceCulture);
            }
        }
        
        public static string ControllersExplorerBarGroupName {
            get {
                return ResourceManager.GetString("ControllersExplorerBarGroupName", resourceCulture);
            }
        }
        
        public static string ControlTool_ControlsNotSupported {
            get {
                return ResourceManager.GetString("ControlTool_ControlsNotSupported", resourceCulture);
            }
        }
        
        public static string ConversionDiscardedFor {
            get {
                return ResourceManager.GetString("ConversionDiscardedFor", resourceCulture);
            }
        }
        
        public static string ConvertFailed {
            get {
                return ResourceManager.GetString("ConvertFailed", resourceCulture);
            }
        }
        
        public static string ConvertingBlockToScreen {
            get {
                return ResourceManager.GetString("ConvertingBlockToScreen", resourceCulture);
            }
        }
        
        public static string ConvertingFile {
            get {
                return ResourceManager.GetString("ConvertingFile", resourceCulture);
            }
        }
        
        public static string ConvertingObject {
            get {
                return ResourceManager.GetString("ConvertingObject", resourceCulture);
            }
        }
        
        public static string ConvertingProject {
            get {
                return ResourceManager.GetString("ConvertingProject", resourceCulture);
            }
        }
        
        public static string ConvertingTagsInController {
            get {
                return ResourceManager.GetString("ConvertingTagsInController", resourceCulture);
            }
        }
        
        public static string CopyDragAdorner_DropObject {
            get {
                return ResourceManager.GetString("CopyDragAdorner_DropObject", resourceCulture);
            }
        }
        
        public static string CopyLoggToUsbMemory {
            get {
                return ResourceManager.GetString("CopyLoggToUsbMemory", resourceCulture);
            }
        }
        
        public static string CopyLoggToUsbMemoryDescription {
            get {
                return ResourceManager.GetString("CopyLoggToUsbMemoryDescription", resourceCulture);
            }
        }
        
        public static string Copyright {
            get {
                return ResourceManager.GetString("Copyright", resourceCulture);
            }
        }
        
        public static string CornerRadius {
            get {
                return ResourceManager.GetString("CornerRadius", resourceCulture);
            }
        }
        
        public static string CornerRadiusTooltip {
            get {
                return ResourceManager.GetString("CornerRadiusTooltip", resourceCulture);
            }
        }
        
        public static string CornerShouldBeOneOfPredefinedCorners {
            get {
                return ResourceManager.GetString("CornerShouldBeOneOfPredefinedCorners", resourceCulture);
            }
        }
        
        public static string CouldnNotGetBasenameFromType {
            get {
                return ResourceManager.GetString("CouldnNotGetBasenameFromType", resourceCulture);
            }
        }
        
        public static string CouldNotCreateProviderForPeldevioExportAttribute {
            get {
                return ResourceManager.GetString("CouldNotCreateProviderForPeldevioExportAttribute", resourceCulture);
            }
        }
        
        public static string CouldNotCreateProviderForThirdPartyControls {
            get {
                return ResourceManager.GetString("CouldNotCreateProviderForThirdPartyControls", resourceCulture);
            }
        }
        
        public static string CouldNotDoAControlledClose {
            get {
                return ResourceManager.GetString("CouldNotDoAControlledClose", resourceCulture);
            }
        }
        
        public static string CouldNotFindAlarmGroupNameWillBeReplacedBy {
            get {
                return ResourceManager.GetString("CouldNotFindAlarmGroupNameWillBeReplacedBy", resourceCulture);
            }
        }
        
        public static string CouldNotFindAMatchingConstructorOnClassGlobalDataItemOrDerivate {
            get {
                return ResourceManager.GetString("CouldNotFindAMatchingConstructorOnClassGlobalDataItemOrDerivate", resourceCulture);
            }
        }
        
        public static string CouldNotFindDesignerGroupAttribute {
            get {
                return ResourceManager.GetString("CouldNotFindDesignerGroupAttribute", resourceCulture);
            }
        }
        
        public static string CouldNotFindScreenNumber {
            get {
                return ResourceManager.GetString("CouldNotFindScreenNumber", resourceCulture);
            }
        }
        
        public static string CouldNotFindTheFileForSymbolPleaseSelectTheRightFile {
            get {
                return ResourceManager.GetString("CouldNotFindTheFileForSymbolPleaseSelectTheRightFile", resourceCulture);
            }
        }
        
        public static string CouldNotLoadTypeConverterFor0 {
            get {
                return ResourceManager.GetString("CouldNotLoadTypeConverterFor0", resourceCulture);
            }
        }
        
        public static string CouldNotLoadTypesFromExtensionsFolder {
            get {
                return ResourceManager.GetString("CouldNotLoadTypesFromExtensionsFolder", resourceCulture);
            }
        }
        
        public static string CouldNotOpenOrCreateNewProject {
            get {
                return ResourceManager.GetString("CouldNotOpenOrCreateNewProject", resourceCulture);
            }
        }
        
        public static string CouldNotOpenProject {
            get {
                return ResourceManager.GetString("CouldNotOpenProject", resourceCulture);
            }
        }
        
        public static string CouldNotResolveButtonActionType {
            get {
                return ResourceManager.GetString("CouldNotResolveButtonActionType", resourceCulture);
            }
        }
        
        public static string CouldNotResolveButtonEventType {
            get {
                return ResourceManager.GetString("CouldNotResolveButtonEventType", resourceCulture);
            }
        }
        
        public static string CouldNotSerializePropertyForObject {
            get {
                return ResourceManager.GetString("CouldNotSerializePropertyForObject", resourceCulture);
            }
        }
        
        public static string CreateAlarmServerFailedMsgBoxCaption {
            get {
                return ResourceManager.GetString("CreateAlarmServerFailedMsgBoxCaption", resourceCulture);
            }
        }
        
        public static string CreateAlarmServerFailedMsgBoxText {
            get {
                return ResourceManager.GetString("CreateAlarmServerFailedMsgBoxText", resourceCulture);
            }
        }
        
        public static string CreateAlarmServerMsgBoxCaption {
            get {
                return ResourceManager.GetString("CreateAlarmServerMsgBoxCaption", resourceCulture);
            }
        }
        
        public static string CreateAlarmServerMsgBoxText {
            get {
                return ResourceManager.GetString("CreateAlarmServerMsgBoxText", resourceCulture);
            }
        }
        
        public static string CreateDesignerTooltip {
            get {
                return ResourceManager.GetString("CreateDesignerTooltip", resourceCulture);
            }
        }
        
        public static string CreateNewProjectWizard_CancelButton {
            get {
                return ResourceManager.GetString("CreateNewProjectWizard_CancelButton", resourceCulture);
            }
        }
        
        public static string CreateNewProjectWizard_ChooseController {
            get {
                return ResourceManager.GetString("CreateNewProjectWizard_ChooseController", resourceCulture);
            }
        }
        
        public static string CreateNewProjectWizard_ChooseControllerInMenu {
            get {
                return ResourceManager.GetString("CreateNewProjectWizard_ChooseControllerInMenu", resourceCulture);
            }
        }
    }
}
