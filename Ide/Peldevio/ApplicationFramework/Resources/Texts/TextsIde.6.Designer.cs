namespace Peldevio.ApplicationFramework.Resources.Texts
{
    public partial class TextsIde {

        public static string ResultDialogTitle {
            get {
                return ResourceManager.GetString("ResultDialogTitle", resourceCulture);
            }
        }

        public static string RibbonControl_EditBlinkDynamics {
            get {
                return ResourceManager.GetString("RibbonControl_EditBlinkDynamics", resourceCulture);
            }
        }
        
        public static string RibbonControl_EditFillColorDynamics {
            get {
                return ResourceManager.GetString("RibbonControl_EditFillColorDynamics", resourceCulture);
            }
        }
        
        public static string RibbonControl_EditOutlineColorDynamics {
            get {
                return ResourceManager.GetString("RibbonControl_EditOutlineColorDynamics", resourceCulture);
            }
        }

        public static string RibbonControl_EditVisibleDynamics {
            get {
                return ResourceManager.GetString("RibbonControl_EditVisibleDynamics", resourceCulture);
            }
        }
        
        public static string RibbonControl_GetHelpUsingHelp {
            get {
                return ResourceManager.GetString("RibbonControl_GetHelpUsingHelp", resourceCulture);
            }
        }
        
        public static string RibbonControl_HelpF1 {
            get {
                return ResourceManager.GetString("RibbonControl_HelpF1", resourceCulture);
            }
        }
        
        public static string RibbonControl_ReferencedAssemblies {
            get {
                return ResourceManager.GetString("RibbonControl_ReferencedAssemblies", resourceCulture);
            }
        }
        
        public static string RibbonControl_SelecRegion {
            get {
                return ResourceManager.GetString("RibbonControl_SelecRegion", resourceCulture);
            }
        }
        
        public static string RibbonControl_SelectTimeZone {
            get {
                return ResourceManager.GetString("RibbonControl_SelectTimeZone", resourceCulture);
            }
        }
        
        public static string RibbonDataSecurity {
            get {
                return ResourceManager.GetString("RibbonDataSecurity", resourceCulture);
            }
        }
        
        public static string RibbonOptions_RibbonOptions {
            get {
                return ResourceManager.GetString("RibbonOptions_RibbonOptions", resourceCulture);
            }
        }
        
        public static string RibbonSymbolContainer_SelectImagesToImport {
            get {
                return ResourceManager.GetString("RibbonSymbolContainer_SelectImagesToImport", resourceCulture);
            }
        }
        
        public static string RouteNameCanNotBeEmpty {
            get {
                return ResourceManager.GetString("RouteNameCanNotBeEmpty", resourceCulture);
            }
        }
        
        public static string Run {
            get {
                return ResourceManager.GetString("Run", resourceCulture);
            }
        }

        public static string RunDescription {
            get {
                return ResourceManager.GetString("RunDescription", resourceCulture);
            }
        }

        public static string RuntimeRecipeTitle {
            get {
                return ResourceManager.GetString("RuntimeRecipeTitle", resourceCulture);
            }
        }

        public static string SaveAs {
            get {
                return ResourceManager.GetString("SaveAs", resourceCulture);
            }
        }
        
        public static string SaveDatabase {
            get {
                return ResourceManager.GetString("SaveDatabase", resourceCulture);
            }
        }
        
        public static string SaveDesktop {
            get {
                return ResourceManager.GetString("SaveDesktop", resourceCulture);
            }
        }
        
        public static string SaveDesktopAs {
            get {
                return ResourceManager.GetString("SaveDesktopAs", resourceCulture);
            }
        }
        
        public static string SaveFile {
            get {
                return ResourceManager.GetString("SaveFile", resourceCulture);
            }
        }
        
        public static string SaveLogFile {
            get {
                return ResourceManager.GetString("SaveLogFile", resourceCulture);
            }
        }
        
        public static string SaveLogToFile {
            get {
                return ResourceManager.GetString("SaveLogToFile", resourceCulture);
            }
        }

        public static string SaveProject {
            get {
                return ResourceManager.GetString("SaveProject", resourceCulture);
            }
        }

        public static string SaveProjectWhenTagRenamedMsg {
            get {
                return ResourceManager.GetString("SaveProjectWhenTagRenamedMsg", resourceCulture);
            }
        }

        public static string SaveRecipe {
            get {
                return ResourceManager.GetString("SaveRecipe", resourceCulture);
            }
        }
        
        public static string SaveRecipeDescription {
            get {
                return ResourceManager.GetString("SaveRecipeDescription", resourceCulture);
            }
        }
        
        public static string SaveScreenAsTemplate {
            get {
                return ResourceManager.GetString("SaveScreenAsTemplate", resourceCulture);
            }
        }
        
        public static string SaveScreenTemplateDescription {
            get {
                return ResourceManager.GetString("SaveScreenTemplateDescription", resourceCulture);
            }
        }
        
        public static string SavingProject {
            get {
                return ResourceManager.GetString("SavingProject", resourceCulture);
            }
        }
        
        public static string SavingProjectAsFile {
            get {
                return ResourceManager.GetString("SavingProjectAsFile", resourceCulture);
            }
        }
        
        public static string SavingProjectMessage {
            get {
                return ResourceManager.GetString("SavingProjectMessage", resourceCulture);
            }
        }
        
        public static string Scale {
            get {
                return ResourceManager.GetString("Scale", resourceCulture);
            }
        }
        
        public static string ScreenActionGroup {
            get {
                return ResourceManager.GetString("ScreenActionGroup", resourceCulture);
            }
        }
        
        public static string ScreenBrowserUnselectedText {
            get {
                return ResourceManager.GetString("ScreenBrowserUnselectedText", resourceCulture);
            }
        }
        
        public static string ScreenContextMenu_Copy {
            get {
                return ResourceManager.GetString("ScreenContextMenu_Copy", resourceCulture);
            }
        }
        
        public static string ScreenContextMenu_Cut {
            get {
                return ResourceManager.GetString("ScreenContextMenu_Cut", resourceCulture);
            }
        }
        
        public static string ScreenContextMenu_Grid {
            get {
                return ResourceManager.GetString("ScreenContextMenu_Grid", resourceCulture);
            }
        }
        
        public static string ScreenContextMenu_Paste {
            get {
                return ResourceManager.GetString("ScreenContextMenu_Paste", resourceCulture);
            }
        }
        
        public static string ScreenContextMenu_Properties {
            get {
                return ResourceManager.GetString("ScreenContextMenu_Properties", resourceCulture);
            }
        }
        
        public static string ScreenContextMenu_Redo {
            get {
                return ResourceManager.GetString("ScreenContextMenu_Redo", resourceCulture);
            }
        }
        
        public static string ScreenContextMenu_SaveAsTemplate {
            get {
                return ResourceManager.GetString("ScreenContextMenu_SaveAsTemplate", resourceCulture);
            }
        }
        
        public static string ScreenContextMenu_SetAsStartup {
            get {
                return ResourceManager.GetString("ScreenContextMenu_SetAsStartup", resourceCulture);
            }
        }
        
        public static string ScreenContextMenu_ShowHidePanel {
            get {
                return ResourceManager.GetString("ScreenContextMenu_ShowHidePanel", resourceCulture);
            }
        }
        
        public static string ScreenContextMenu_ShowInfo {
            get {
                return ResourceManager.GetString("ScreenContextMenu_ShowInfo", resourceCulture);
            }
        }
        
        public static string ScreenContextMenu_Undo {
            get {
                return ResourceManager.GetString("ScreenContextMenu_Undo", resourceCulture);
            }
        }
        
        public static string ScreenDesignerProjectItem_SaveScreenAsTemplate {
            get {
                return ResourceManager.GetString("ScreenDesignerProjectItem_SaveScreenAsTemplate", resourceCulture);
            }
        }
        
        public static string ScreenDesignerProjectItem_SetAsStartupScreen {
            get {
                return ResourceManager.GetString("ScreenDesignerProjectItem_SetAsStartupScreen", resourceCulture);
            }
        }
        
        public static string ScreenEditor_InPlaceEditingToggleToolTip {
            get {
                return ResourceManager.GetString("ScreenEditor_InPlaceEditingToggleToolTip", resourceCulture);
            }
        }
        
        public static string ScreenEditor_ShowHideInfoToggleToolTip {
            get {
                return ResourceManager.GetString("ScreenEditor_ShowHideInfoToggleToolTip", resourceCulture);
            }
        }
        
        public static string ScreenEditor_ShowHidePanelToggleToolTip {
            get {
                return ResourceManager.GetString("ScreenEditor_ShowHidePanelToggleToolTip", resourceCulture);
            }
        }
        
        public static string ScreenEditor_ShowHideToolTipsToggleToolTip {
            get {
                return ResourceManager.GetString("ScreenEditor_ShowHideToolTipsToggleToolTip", resourceCulture);
            }
        }
        
        public static string ScreenEditor_SizeAndDistanceToggleToolTip {
            get {
                return ResourceManager.GetString("ScreenEditor_SizeAndDistanceToggleToolTip", resourceCulture);
            }
        }
        
        public static string ScreenEditorCommands_DecreaseHeight {
            get {
                return ResourceManager.GetString("ScreenEditorCommands_DecreaseHeight", resourceCulture);
            }
        }
        
        public static string ScreenEditorCommands_DecreaseWidth {
            get {
                return ResourceManager.GetString("ScreenEditorCommands_DecreaseWidth", resourceCulture);
            }
        }
        
        public static string ScreenEditorCommands_IncreaseHeight {
            get {
                return ResourceManager.GetString("ScreenEditorCommands_IncreaseHeight", resourceCulture);
            }
        }
        
        public static string ScreenEditorCommands_IncreaseWidth {
            get {
                return ResourceManager.GetString("ScreenEditorCommands_IncreaseWidth", resourceCulture);
            }
        }
        
        public static string ScreenEditorCommands_Move {
            get {
                return ResourceManager.GetString("ScreenEditorCommands_Move", resourceCulture);
            }
        }
        
        public static string ScreenEditorDesigner_Add {
            get {
                return ResourceManager.GetString("ScreenEditorDesigner_Add", resourceCulture);
            }
        }
        
        public static string ScreenEditorDesigner_BringForward {
            get {
                return ResourceManager.GetString("ScreenEditorDesigner_BringForward", resourceCulture);
            }
        }
        
        public static string ScreenEditorDesigner_BringToFront {
            get {
                return ResourceManager.GetString("ScreenEditorDesigner_BringToFront", resourceCulture);
            }
        }
        
        public static string ScreenEditorDesigner_Delete {
            get {
                return ResourceManager.GetString("ScreenEditorDesigner_Delete", resourceCulture);
            }
        }
        
        public static string ScreenEditorDesigner_SendBackward {
            get {
                return ResourceManager.GetString("ScreenEditorDesigner_SendBackward", resourceCulture);
            }
        }
        
        public static string ScreenEditorDesigner_SendToBack {
            get {
                return ResourceManager.GetString("ScreenEditorDesigner_SendToBack", resourceCulture);
            }
        }
        
        public static string ScreenEditorOptions {
            get {
                return ResourceManager.GetString("ScreenEditorOptions", resourceCulture);
            }
        }
        
        public static string ScreenInfoNullObjectName {
            get {
                return ResourceManager.GetString("ScreenInfoNullObjectName", resourceCulture);
            }
        }
        
        public static string ScreenIsMarkedAsPreload {
            get {
                return ResourceManager.GetString("ScreenIsMarkedAsPreload", resourceCulture);
            }
        }
        
        public static string ScreenPositionUndoText {
            get {
                return ResourceManager.GetString("ScreenPositionUndoText", resourceCulture);
            }
        }
        
        public static string ScreensExplorerBarGroupName {
            get {
                return ResourceManager.GetString("ScreensExplorerBarGroupName", resourceCulture);
            }
        }
        
        public static string ScreenSizeUndoText {
            get {
                return ResourceManager.GetString("ScreenSizeUndoText", resourceCulture);
            }
        }
        
        public static string ScreenTemplateDeleteFailed {
            get {
                return ResourceManager.GetString("ScreenTemplateDeleteFailed", resourceCulture);
            }
        }
        
        public static string ScreenTemplateExists {
            get {
                return ResourceManager.GetString("ScreenTemplateExists", resourceCulture);
            }
        }
        
        public static string ScreenTemplateReplace {
            get {
                return ResourceManager.GetString("ScreenTemplateReplace", resourceCulture);
            }
        }
        
        public static string ScreenTitleUndoText {
            get {
                return ResourceManager.GetString("ScreenTitleUndoText", resourceCulture);
            }
        }
        
        public static string ScreenToolTipStyle_ConnectedTo {
            get {
                return ResourceManager.GetString("ScreenToolTipStyle_ConnectedTo", resourceCulture);
            }
        }
        
        public static string ScreenToolTipStyle_Height {
            get {
                return ResourceManager.GetString("ScreenToolTipStyle_Height", resourceCulture);
            }
        }
        
        public static string ScreenToolTipStyle_Width {
            get {
                return ResourceManager.GetString("ScreenToolTipStyle_Width", resourceCulture);
            }
        }

        public static string ScriptPaneTitleKey {
            get {
                return ResourceManager.GetString("ScriptPaneTitleKey", resourceCulture);
            }
        }

        public static string ScrollLeft {
            get {
                return ResourceManager.GetString("ScrollLeft", resourceCulture);
            }
        }
        
        public static string ScrollLeftDescription {
            get {
                return ResourceManager.GetString("ScrollLeftDescription", resourceCulture);
            }
        }
        
        public static string ScrollRight {
            get {
                return ResourceManager.GetString("ScrollRight", resourceCulture);
            }
        }
        
        public static string ScrollRightDescription {
            get {
                return ResourceManager.GetString("ScrollRightDescription", resourceCulture);
            }
        }
        
        public static string SecurityActionGroup {
            get {
                return ResourceManager.GetString("SecurityActionGroup", resourceCulture);
            }
        }
        
        public static string SecurityGeneralBehaviour {
            get {
                return ResourceManager.GetString("SecurityGeneralBehaviour", resourceCulture);
            }
        }
        
        public static string SecurityGeneralBehaviourTooltip {
            get {
                return ResourceManager.GetString("SecurityGeneralBehaviourTooltip", resourceCulture);
            }
        }
        
        public static string SecurityGeneralInsufficientAccess {
            get {
                return ResourceManager.GetString("SecurityGeneralInsufficientAccess", resourceCulture);
            }
        }
        
        public static string SecurityGeneralInsufficientAccessTooltip {
            get {
                return ResourceManager.GetString("SecurityGeneralInsufficientAccessTooltip", resourceCulture);
            }
        }
        
        public static string SecurityGroup {
            get {
                return ResourceManager.GetString("SecurityGroup", resourceCulture);
            }
        }
        
        public static string SecurityGroupHelpText {
            get {
                return ResourceManager.GetString("SecurityGroupHelpText", resourceCulture);
            }
        }
        
        public static string SecurityGroupNameDescription {
            get {
                return ResourceManager.GetString("SecurityGroupNameDescription", resourceCulture);
            }
        }
        
        public static string SecurityGroupsToolTip {
            get {
                return ResourceManager.GetString("SecurityGroupsToolTip", resourceCulture);
            }
        }
        
        public static string SecurityGroupsUndoText {
            get {
                return ResourceManager.GetString("SecurityGroupsUndoText", resourceCulture);
            }
        }
        
        public static string SecurityHelpTexts {
            get {
                return ResourceManager.GetString("SecurityHelpTexts", resourceCulture);
            }
        }
        
        public static string SecurityManagerGeneral_AutomaticLogoutGroupBox {
            get {
                return ResourceManager.GetString("SecurityManagerGeneral_AutomaticLogoutGroupBox", resourceCulture);
            }
        }
        
        public static string SecurityManagerGeneral_DefaultSettingsGroupBox {
            get {
                return ResourceManager.GetString("SecurityManagerGeneral_DefaultSettingsGroupBox", resourceCulture);
            }
        }
        
        public static string SecurityManagerGeneral_IdleTime {
            get {
                return ResourceManager.GetString("SecurityManagerGeneral_IdleTime", resourceCulture);
            }
        }
        
        public static string SecurityManagerGeneral_LogoutUsersCheckBox {
            get {
                return ResourceManager.GetString("SecurityManagerGeneral_LogoutUsersCheckBox", resourceCulture);
            }
        }
        
        public static string SecurityManagerGeneral_SelectAction {
            get {
                return ResourceManager.GetString("SecurityManagerGeneral_SelectAction", resourceCulture);
            }
        }
        
        public static string SecurityManagerGeneral_SelectVisibility {
            get {
                return ResourceManager.GetString("SecurityManagerGeneral_SelectVisibility", resourceCulture);
            }
        }
        
        public static string SecurityManagerGeneralPropertyPageTitle {
            get {
                return ResourceManager.GetString("SecurityManagerGeneralPropertyPageTitle", resourceCulture);
            }
        }
        
        public static string SecurityManagerPassword_Characters {
            get {
                return ResourceManager.GetString("SecurityManagerPassword_Characters", resourceCulture);
            }
        }
        
        public static string SecurityManagerPassword_MinimumPasswordGroupBox {
            get {
                return ResourceManager.GetString("SecurityManagerPassword_MinimumPasswordGroupBox", resourceCulture);
            }
        }
        
        public static string SecurityManagerPasswordRulesPropertyPageTitle {
            get {
                return ResourceManager.GetString("SecurityManagerPasswordRulesPropertyPageTitle", resourceCulture);
            }
        }
        
        public static string SecurityNoneDescription {
            get {
                return ResourceManager.GetString("SecurityNoneDescription", resourceCulture);
            }
        }
        
        public static string SecurityVisibilityUndoText {
            get {
                return ResourceManager.GetString("SecurityVisibilityUndoText", resourceCulture);
            }
        }
        
        public static string SeeErrorListForDetails {
            get {
                return ResourceManager.GetString("SeeErrorListForDetails", resourceCulture);
            }
        }
        
        public static string SelectActionText {
            get {
                return ResourceManager.GetString("SelectActionText", resourceCulture);
            }
        }
        
        public static string SelectALocationForExportedFile {
            get {
                return ResourceManager.GetString("SelectALocationForExportedFile", resourceCulture);
            }
        }
        
        public static string SelectALocationForImportFile {
            get {
                return ResourceManager.GetString("SelectALocationForImportFile", resourceCulture);
            }
        }
        
        public static string SelectAMessageGroupMsgBoxText {
            get {
                return ResourceManager.GetString("SelectAMessageGroupMsgBoxText", resourceCulture);
            }
        }
        
        public static string SelectAOPCServerOfYourChoice {
            get {
                return ResourceManager.GetString("SelectAOPCServerOfYourChoice", resourceCulture);
            }
        }
        
        public static string SelectBackgroundScreenTooltip {
            get {
                return ResourceManager.GetString("SelectBackgroundScreenTooltip", resourceCulture);
            }
        }
        
        public static string SelectColor {
            get {
                return ResourceManager.GetString("SelectColor", resourceCulture);
            }
        }
        
        public static string SelectConditionActionWindow_Always {
            get {
                return ResourceManager.GetString("SelectConditionActionWindow_Always", resourceCulture);
            }
        }
        
        public static string SelectConditionActionWindow_Condition {
            get {
                return ResourceManager.GetString("SelectConditionActionWindow_Condition", resourceCulture);
            }
        }
        
        public static string SelectConditionActionWindow_EqualTo {
            get {
                return ResourceManager.GetString("SelectConditionActionWindow_EqualTo", resourceCulture);
            }
        }
        
        public static string SelectConditionActionWindow_GreaterThan {
            get {
                return ResourceManager.GetString("SelectConditionActionWindow_GreaterThan", resourceCulture);
            }
        }
        
        public static string SelectConditionActionWindow_GreaterThanOrEqualTo {
            get {
                return ResourceManager.GetString("SelectConditionActionWindow_GreaterThanOrEqualTo", resourceCulture);
            }
        }
        
        public static string SelectConditionActionWindow_LessThan {
            get {
                return ResourceManager.GetString("SelectConditionActionWindow_LessThan", resourceCulture);
            }
        }
        
        public static string SelectConditionActionWindow_LessThanOrEqualTo {
            get {
                return ResourceManager.GetString("SelectConditionActionWindow_LessThanOrEqualTo", resourceCulture);
            }
        }
        
        public static string SelectConditionActionWindow_NotEqualTo {
            get {
                return ResourceManager.GetString("SelectConditionActionWindow_NotEqualTo", resourceCulture);
            }
        }
        
        public static string SelectConditionActionWindow_TheValueCannotBeEmpty {
            get {
                return ResourceManager.GetString("SelectConditionActionWindow_TheValueCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string SelectConditionActionWindow_Value {
            get {
                return ResourceManager.GetString("SelectConditionActionWindow_Value", resourceCulture);
            }
        }
        
        public static string SelectConditionActionWindowTitle {
            get {
                return ResourceManager.GetString("SelectConditionActionWindowTitle", resourceCulture);
            }
        }
        
        public static string SelectControlLibrary {
            get {
                return ResourceManager.GetString("SelectControlLibrary", resourceCulture);
            }
        }
        
        public static string SelectControlsToImport {
            get {
                return ResourceManager.GetString("SelectControlsToImport", resourceCulture);
            }
        }

        public static string SelectControlsToRemove {
            get {
                return ResourceManager.GetString("SelectControlsToRemove", resourceCulture);
            }
        }

        public static string SelectConverterText {
            get {
                return ResourceManager.GetString("SelectConverterText", resourceCulture);
            }
        }
        
        public static string SelectDataLogger {
            get {
                return ResourceManager.GetString("SelectDataLogger", resourceCulture);
            }
        }
        
        public static string SelectedGroups {
            get {
                return ResourceManager.GetString("SelectedGroups", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogAddNew {
            get {
                return ResourceManager.GetString("SelectExpressionDialogAddNew", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogAddTooltip {
            get {
                return ResourceManager.GetString("SelectExpressionDialogAddTooltip", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogComboboxDefaultText {
            get {
                return ResourceManager.GetString("SelectExpressionDialogComboboxDefaultText", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogDelete {
            get {
                return ResourceManager.GetString("SelectExpressionDialogDelete", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogDeleteGlobalTooltip {
            get {
                return ResourceManager.GetString("SelectExpressionDialogDeleteGlobalTooltip", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogDeleteTooltip {
            get {
                return ResourceManager.GetString("SelectExpressionDialogDeleteTooltip", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogDeleteWarning {
            get {
                return ResourceManager.GetString("SelectExpressionDialogDeleteWarning", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogDeleteWarningHeader {
            get {
                return ResourceManager.GetString("SelectExpressionDialogDeleteWarningHeader", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogEdit {
            get {
                return ResourceManager.GetString("SelectExpressionDialogEdit", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogEditCodeTooltip {
            get {
                return ResourceManager.GetString("SelectExpressionDialogEditCodeTooltip", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogEditGroupBoxHeader {
            get {
                return ResourceManager.GetString("SelectExpressionDialogEditGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogEditTooltip {
            get {
                return ResourceManager.GetString("SelectExpressionDialogEditTooltip", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogFunctionUnselectedText {
            get {
                return ResourceManager.GetString("SelectExpressionDialogFunctionUnselectedText", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogGlobalGroupBoxHeader {
            get {
                return ResourceManager.GetString("SelectExpressionDialogGlobalGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogGroupBoxHeader {
            get {
                return ResourceManager.GetString("SelectExpressionDialogGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogInsertFunctionTooltip {
            get {
                return ResourceManager.GetString("SelectExpressionDialogInsertFunctionTooltip", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogInsertOperatorTooltip {
            get {
                return ResourceManager.GetString("SelectExpressionDialogInsertOperatorTooltip", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogInsertTag {
            get {
                return ResourceManager.GetString("SelectExpressionDialogInsertTag", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogInsertTagTooltip {
            get {
                return ResourceManager.GetString("SelectExpressionDialogInsertTagTooltip", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogLoad {
            get {
                return ResourceManager.GetString("SelectExpressionDialogLoad", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogLoadGlobalTooltip {
            get {
                return ResourceManager.GetString("SelectExpressionDialogLoadGlobalTooltip", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogOperatorUnselectedText {
            get {
                return ResourceManager.GetString("SelectExpressionDialogOperatorUnselectedText", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogSave {
            get {
                return ResourceManager.GetString("SelectExpressionDialogSave", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogSaveToGlobalTooltip {
            get {
                return ResourceManager.GetString("SelectExpressionDialogSaveToGlobalTooltip", resourceCulture);
            }
        }
        
        public static string SelectExpressionDialogSelectTooltip {
            get {
                return ResourceManager.GetString("SelectExpressionDialogSelectTooltip", resourceCulture);
            }
        }

        public static string SelectFrequency {
            get {
                return ResourceManager.GetString("SelectFrequency", resourceCulture);
            }
        }
        
        public static string SelectIfThisGroupContactShouldRecieveAlarmMessages {
            get {
                return ResourceManager.GetString("SelectIfThisGroupContactShouldRecieveAlarmMessages", resourceCulture);
            }
        }
        
        public static string SelectIfThisPrinterShouldRecieveAlarmMessages {
            get {
                return ResourceManager.GetString("SelectIfThisPrinterShouldRecieveAlarmMessages", resourceCulture);
            }
        }
        
        public static string SelectImportItemsDialog_WindowTitleAlarms {
            get {
                return ResourceManager.GetString("SelectImportItemsDialog_WindowTitleAlarms", resourceCulture);
            }
        }
        
        public static string SelectImportItemsDialog_WindowTitleItems {
            get {
                return ResourceManager.GetString("SelectImportItemsDialog_WindowTitleItems", resourceCulture);
            }
        }
        
        public static string SelectImportItemsDialog_WindowTitleTags {
            get {
                return ResourceManager.GetString("SelectImportItemsDialog_WindowTitleTags", resourceCulture);
            }
        }
        
        public static string SelectImportItemsDialog_WindowTitleTexts {
            get {
                return ResourceManager.GetString("SelectImportItemsDialog_WindowTitleTexts", resourceCulture);
            }
        }

        public static string SelectLanguage {
            get {
                return ResourceManager.GetString("SelectLanguage", resourceCulture);
            }
        }
        
        public static string SelectLed {
            get {
                return ResourceManager.GetString("SelectLed", resourceCulture);
            }
        }
        
        public static string SelectObjectText {
            get {
                return ResourceManager.GetString("SelectObjectText", resourceCulture);
            }
        }
        
        public static string SelectOutlineColorTooltip {
            get {
                return ResourceManager.GetString("SelectOutlineColorTooltip", resourceCulture);
            }
        }
        
        public static string SelectOutlineThicknessTooltip {
            get {
                return ResourceManager.GetString("SelectOutlineThicknessTooltip", resourceCulture);
            }
        }
        
        public static string SelectProjectFileToImport {
            get {
                return ResourceManager.GetString("SelectProjectFileToImport", resourceCulture);
            }
        }
        
        public static string SelectScreen {
            get {
                return ResourceManager.GetString("SelectScreen", resourceCulture);
            }
        }
        
        public static string SelectScreenCarouselText {
            get {
                return ResourceManager.GetString("SelectScreenCarouselText", resourceCulture);
            }
        }
        
        public static string SelectSecurityAction {
            get {
                return ResourceManager.GetString("SelectSecurityAction", resourceCulture);
            }
        }
        
        public static string SelectSecurityGroups {
            get {
                return ResourceManager.GetString("SelectSecurityGroups", resourceCulture);
            }
        }
        
        public static string SelectSecurityVisibility {
            get {
                return ResourceManager.GetString("SelectSecurityVisibility", resourceCulture);
            }
        }
        
        public static string SelectTag {
            get {
                return ResourceManager.GetString("SelectTag", resourceCulture);
            }
        }
        
        public static string SelectTagFromExternalOPCServer {
            get {
                return ResourceManager.GetString("SelectTagFromExternalOPCServer", resourceCulture);
            }
        }
        
        public static string SelectTagsFromExternalOPCServer {
            get {
                return ResourceManager.GetString("SelectTagsFromExternalOPCServer", resourceCulture);
            }
        }
        
        public static string SelectText {
            get {
                return ResourceManager.GetString("SelectText", resourceCulture);
            }
        }
        
        public static string SelectTextColorTooltip {
            get {
                return ResourceManager.GetString("SelectTextColorTooltip", resourceCulture);
            }
        }
        
        public static string SelectToolToolTipDescription {
            get {
                return ResourceManager.GetString("SelectToolToolTipDescription", resourceCulture);
            }
        }
        
        public static string SelectTrendText {
            get {
                return ResourceManager.GetString("SelectTrendText", resourceCulture);
            }
        }
        
        public static string SendButton {
            get {
                return ResourceManager.GetString("SendButton", resourceCulture);
            }
        }
        
        public static string ServiceProvider {
            get {
                return ResourceManager.GetString("ServiceProvider", resourceCulture);
            }
        }
        
        public static string SetAnalog {
            get {
                return ResourceManager.GetString("SetAnalog", resourceCulture);
            }
        }
        
        public static string SetAnalogDescription {
            get {
                return ResourceManager.GetString("SetAnalogDescription", resourceCulture);
            }
        }
        
        public static string SetAnalogForced {
            get {
                return ResourceManager.GetString("SetAnalogForced", resourceCulture);
            }
        }
        
        public static string SetAnalogForcedDescription {
            get {
                return ResourceManager.GetString("SetAnalogForcedDescription", resourceCulture);
            }
        }
        
        public static string SetDateAndTime {
            get {
                return ResourceManager.GetString("SetDateAndTime", resourceCulture);
            }
        }
        
        public static string SetDateAndTimeDescription {
            get {
                return ResourceManager.GetString("SetDateAndTimeDescription", resourceCulture);
            }
        }
        
        public static string SetLanguage {
            get {
                return ResourceManager.GetString("SetLanguage", resourceCulture);
            }
        }
        
        public static string SetLanguageDescription {
            get {
                return ResourceManager.GetString("SetLanguageDescription", resourceCulture);
            }
        }
        
        public static string SetLed {
            get {
                return ResourceManager.GetString("SetLed", resourceCulture);
            }
        }
        
        public static string SetLedDescription {
            get {
                return ResourceManager.GetString("SetLedDescription", resourceCulture);
            }
        }
        
        public static string SetString {
            get {
                return ResourceManager.GetString("SetString", resourceCulture);
            }
        }
        
        public static string SetStringDescription {
            get {
                return ResourceManager.GetString("SetStringDescription", resourceCulture);
            }
        }
        
        public static string SetTag {
            get {
                return ResourceManager.GetString("SetTag", resourceCulture);
            }
        }
        
        public static string SetTagDescription {
            get {
                return ResourceManager.GetString("SetTagDescription", resourceCulture);
            }
        }
        
        public static string SetTextUndoText {
            get {
                return ResourceManager.GetString("SetTextUndoText", resourceCulture);
            }
        }
        
        public static string SetTimeZone {
            get {
                return ResourceManager.GetString("SetTimeZone", resourceCulture);
            }
        }
        
        public static string SetTimeZoneDescription {
            get {
                return ResourceManager.GetString("SetTimeZoneDescription", resourceCulture);
            }
        }
        
        public static string SettingsRibbonBarText {
            get {
                return ResourceManager.GetString("SettingsRibbonBarText", resourceCulture);
            }
        }
    }
}
