namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the IDE's build, cross reference, system requirements and vNext tools (Tools.Build, CrossReference,
    ///   SystemRequirements, vNext) name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string BuildErrorMessageForDeprecatedChartTypes {
            get {
                return ResourceManager.GetString("BuildErrorMessageForDeprecatedChartTypes", resourceCulture);
            }
        }
        
        public static string BuildErrorMessageForDeprecatedChartTypesDetailed {
            get {
                return ResourceManager.GetString("BuildErrorMessageForDeprecatedChartTypesDetailed", resourceCulture);
            }
        }
        
        public static string BuildErrorMessageForPieDonutRadarChartWithFaultySeriesSetup {
            get {
                return ResourceManager.GetString("BuildErrorMessageForPieDonutRadarChartWithFaultySeriesSetup", resourceCulture);
            }
        }
        
        public static string BuildErrorMessageForPieOrDonutChartWithFaultySeriesSetup {
            get {
                return ResourceManager.GetString("BuildErrorMessageForPieOrDonutChartWithFaultySeriesSetup", resourceCulture);
            }
        }
        
        public static string BuildErrorMessageForScreenCarouselDeprecated {
            get {
                return ResourceManager.GetString("BuildErrorMessageForScreenCarouselDeprecated", resourceCulture);
            }
        }
        
        public static string BuildProcessExitedWithErrorCode {
            get {
                return ResourceManager.GetString("BuildProcessExitedWithErrorCode", resourceCulture);
            }
        }
        
        public static string BuildWarningMessageForChartWithoutSeriesSetup {
            get {
                return ResourceManager.GetString("BuildWarningMessageForChartWithoutSeriesSetup", resourceCulture);
            }
        }
        
        public static string BuildWarningWebBrowserSecurityNormalVisibilityExplicitUsage {
            get {
                return ResourceManager.GetString("BuildWarningWebBrowserSecurityNormalVisibilityExplicitUsage", resourceCulture);
            }
        }
        
        public static string BuildWarningWebBrowserSecurityNormalVisibilityImplicitUsage {
            get {
                return ResourceManager.GetString("BuildWarningWebBrowserSecurityNormalVisibilityImplicitUsage", resourceCulture);
            }
        }
        
        public static string BuildingProject {
            get {
                return ResourceManager.GetString("BuildingProject", resourceCulture);
            }
        }
        
        public static string DisableGapsFiltering_FriendlyName {
            get {
                return ResourceManager.GetString("DisableGapsFiltering_FriendlyName", resourceCulture);
            }
        }
        
        public static string ExperimentalPanels_FriendlyName {
            get {
                return ResourceManager.GetString("ExperimentalPanels_FriendlyName", resourceCulture);
            }
        }
        
        public static string GeneratingProjectItems {
            get {
                return ResourceManager.GetString("GeneratingProjectItems", resourceCulture);
            }
        }
        
        public static string NetSDKMissing {
            get {
                return ResourceManager.GetString("NetSDKMissing", resourceCulture);
            }
        }
        
        public static string Password_Invalid {
            get {
                return ResourceManager.GetString("Password_Invalid", resourceCulture);
            }
        }
        
        public static string Password_NoPassword_Generic {
            get {
                return ResourceManager.GetString("Password_NoPassword_Generic", resourceCulture);
            }
        }
        
        public static string Property_IsEnabled {
            get {
                return ResourceManager.GetString("Property_IsEnabled", resourceCulture);
            }
        }
        
        public static string Property_Visibility {
            get {
                return ResourceManager.GetString("Property_Visibility", resourceCulture);
            }
        }
        
        public static string PublishingProject {
            get {
                return ResourceManager.GetString("PublishingProject", resourceCulture);
            }
        }
        
        public static string RedundantCompilationFilesDetected {
            get {
                return ResourceManager.GetString("RedundantCompilationFilesDetected", resourceCulture);
            }
        }
        
        public static string SystemRequirement_BoolActiveText {
            get {
                return ResourceManager.GetString("SystemRequirement_BoolActiveText", resourceCulture);
            }
        }
        
        public static string SystemRequirement_BoolInactiveText {
            get {
                return ResourceManager.GetString("SystemRequirement_BoolInactiveText", resourceCulture);
            }
        }
        
        public static string SystemRequirement_BoolText {
            get {
                return ResourceManager.GetString("SystemRequirement_BoolText", resourceCulture);
            }
        }
        
        public static string SystemRequirement_DefaultGatewayRequirementText {
            get {
                return ResourceManager.GetString("SystemRequirement_DefaultGatewayRequirementText", resourceCulture);
            }
        }
        
        public static string SystemRequirement_DhcpText {
            get {
                return ResourceManager.GetString("SystemRequirement_DhcpText", resourceCulture);
            }
        }
        
        public static string SystemRequirement_Dhcp_Be_Text {
            get {
                return ResourceManager.GetString("SystemRequirement_Dhcp_Be_Text", resourceCulture);
            }
        }
        
        public static string SystemRequirement_Dhcp_NotBe_Text {
            get {
                return ResourceManager.GetString("SystemRequirement_Dhcp_NotBe_Text", resourceCulture);
            }
        }
        
        public static string SystemRequirement_SerialPort_Mode_Text {
            get {
                return ResourceManager.GetString("SystemRequirement_SerialPort_Mode_Text", resourceCulture);
            }
        }
        
        public static string SystemRequirement_SerialPort_Text {
            get {
                return ResourceManager.GetString("SystemRequirement_SerialPort_Text", resourceCulture);
            }
        }
        
        public static string SystemRequirements_No {
            get {
                return ResourceManager.GetString("SystemRequirements_No", resourceCulture);
            }
        }
        
        public static string SystemRequirements_Yes {
            get {
                return ResourceManager.GetString("SystemRequirements_Yes", resourceCulture);
            }
        }
        
        public static string UDPServerPortIntervalRequirementText {
            get {
                return ResourceManager.GetString("UDPServerPortIntervalRequirementText", resourceCulture);
            }
        }
        
        public static string UDPServerPortRequirementText {
            get {
                return ResourceManager.GetString("UDPServerPortRequirementText", resourceCulture);
            }
        }
        
        public static string UnknownActionName {
            get {
                return ResourceManager.GetString("UnknownActionName", resourceCulture);
            }
        }
        
        public static string UpdateReferences {
            get {
                return ResourceManager.GetString("UpdateReferences", resourceCulture);
            }
        }
        
        public static string UpdateReferencesQuestion {
            get {
                return ResourceManager.GetString("UpdateReferencesQuestion", resourceCulture);
            }
        }
        
        public static string UpdatingDesignerProjectItemReferences {
            get {
                return ResourceManager.GetString("UpdatingDesignerProjectItemReferences", resourceCulture);
            }
        }
        
        public static string WarnWhenEnableDynamicAndEventOnControl {
            get {
                return ResourceManager.GetString("WarnWhenEnableDynamicAndEventOnControl", resourceCulture);
            }
        }
        
        public static string BuildCompleteWithWarnings {
            get {
                return ResourceManager.GetString("BuildCompleteWithWarnings", resourceCulture);
            }
        }
        
        public static string BuildFailed {
            get {
                return ResourceManager.GetString("BuildFailed", resourceCulture);
            }
        }
        
        public static string DuplicateScreenIDFound {
            get {
                return ResourceManager.GetString("DuplicateScreenIDFound", resourceCulture);
            }
        }
        
        public static string EnteredBuildAsync {
            get {
                return ResourceManager.GetString("EnteredBuildAsync", resourceCulture);
            }
        }
        
        public static string LastWordSeparator {
            get {
                return ResourceManager.GetString("LastWordSeparator", resourceCulture);
            }
        }
        
        public static string ReadMore {
            get {
                return ResourceManager.GetString("ReadMore", resourceCulture);
            }
        }
        
        public static string SaveToInternalStorage {
            get {
                return ResourceManager.GetString("SaveToInternalStorage", resourceCulture);
            }
        }
        
        public static string SaveToSdCard {
            get {
                return ResourceManager.GetString("SaveToSdCard", resourceCulture);
            }
        }
        
        public static string SelectDatabaseLocationCaption {
            get {
                return ResourceManager.GetString("SelectDatabaseLocationCaption", resourceCulture);
            }
        }
        
        public static string SelectDatabaseLocationTextInternal {
            get {
                return ResourceManager.GetString("SelectDatabaseLocationTextInternal", resourceCulture);
            }
        }
        
        public static string SelectDatabaseLocationTextSd {
            get {
                return ResourceManager.GetString("SelectDatabaseLocationTextSd", resourceCulture);
            }
        }
        
        public static string TheTextLibraryUsedByCouldNotBeFound {
            get {
                return ResourceManager.GetString("TheTextLibraryUsedByCouldNotBeFound", resourceCulture);
            }
        }
        
        public static string UserAbortedPublish {
            get {
                return ResourceManager.GetString("UserAbortedPublish", resourceCulture);
            }
        }
        
        public static string DoubleClickToReadMoreAndTakeAction {
            get {
                return ResourceManager.GetString("DoubleClickToReadMoreAndTakeAction", resourceCulture);
            }
        }
        
        public static string CrossReference {
            get {
                return ResourceManager.GetString("CrossReference", resourceCulture);
            }
        }
        
        public static string CrossReferenceOutOfSync {
            get {
                return ResourceManager.GetString("CrossReferenceOutOfSync", resourceCulture);
            }
        }
    }
}
