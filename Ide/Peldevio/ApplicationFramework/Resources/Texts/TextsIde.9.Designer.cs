namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the IDE parts name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string AlarmDistributorAdditionalFeatureDescription {
            get {
                return ResourceManager.GetString("AlarmDistributorAdditionalFeatureDescription", resourceCulture);
            }
        }
        
        public static string AlarmDistributorAdditionalFeatureFriendlyName {
            get {
                return ResourceManager.GetString("AlarmDistributorAdditionalFeatureFriendlyName", resourceCulture);
            }
        }
        
        public static string AnErrorOccuredWhileOpeningThePDF {
            get {
                return ResourceManager.GetString("AnErrorOccuredWhileOpeningThePDF", resourceCulture);
            }
        }
        
        public static string BraroTixClassicTrueColorFeature_Description {
            get {
                return ResourceManager.GetString("BraroTixClassicTrueColorFeature_Description", resourceCulture);
            }
        }
        
        public static string BraroTixClassicTrueColorFeature_FriendlyName {
            get {
                return ResourceManager.GetString("BraroTixClassicTrueColorFeature_FriendlyName", resourceCulture);
            }
        }
        
        public static string CommandLineInvalidArguments {
            get {
                return ResourceManager.GetString("CommandLineInvalidArguments", resourceCulture);
            }
        }
        
        public static string CommandLineInvalidProjectName {
            get {
                return ResourceManager.GetString("CommandLineInvalidProjectName", resourceCulture);
            }
        }
        
        public static string CommandLineInvalidProjectPath {
            get {
                return ResourceManager.GetString("CommandLineInvalidProjectPath", resourceCulture);
            }
        }
        
        public static string CommandLineNoArguments {
            get {
                return ResourceManager.GetString("CommandLineNoArguments", resourceCulture);
            }
        }
        
        public static string CommandLineProjectDoesNotExist {
            get {
                return ResourceManager.GetString("CommandLineProjectDoesNotExist", resourceCulture);
            }
        }
        
        public static string CommandLineProjectIsNotSupported {
            get {
                return ResourceManager.GetString("CommandLineProjectIsNotSupported", resourceCulture);
            }
        }
        
        public static string CommandLineProjectNameAndFolderDiffer {
            get {
                return ResourceManager.GetString("CommandLineProjectNameAndFolderDiffer", resourceCulture);
            }
        }
        
        public static string CommandSaveScreenAsProjectScreenTemplate {
            get {
                return ResourceManager.GetString("CommandSaveScreenAsProjectScreenTemplate", resourceCulture);
            }
        }
        
        public static string CommandSaveVariation {
            get {
                return ResourceManager.GetString("CommandSaveVariation", resourceCulture);
            }
        }
        
        public static string CreateSeriesOfObjects {
            get {
                return ResourceManager.GetString("CreateSeriesOfObjects", resourceCulture);
            }
        }
        
        public static string DownloadToTargetTransferView_PossiblyChangedTables {
            get {
                return ResourceManager.GetString("DownloadToTargetTransferView_PossiblyChangedTables", resourceCulture);
            }
        }
        
        public static string IPSettings_DNS1 {
            get {
                return ResourceManager.GetString("IPSettings_DNS1", resourceCulture);
            }
        }
        
        public static string IPSettings_DNS2 {
            get {
                return ResourceManager.GetString("IPSettings_DNS2", resourceCulture);
            }
        }
        
        public static string IPSettings_DefaultGateway {
            get {
                return ResourceManager.GetString("IPSettings_DefaultGateway", resourceCulture);
            }
        }
        
        public static string IPSettings_IPAddress {
            get {
                return ResourceManager.GetString("IPSettings_IPAddress", resourceCulture);
            }
        }
        
        public static string IPSettings_SubnetMask {
            get {
                return ResourceManager.GetString("IPSettings_SubnetMask", resourceCulture);
            }
        }
        
        public static string IXSATOBrandFeature_Description {
            get {
                return ResourceManager.GetString("IXSATOBrandFeature_Description", resourceCulture);
            }
        }
        
        public static string IXSATOBrandFeature_FriendlyName {
            get {
                return ResourceManager.GetString("IXSATOBrandFeature_FriendlyName", resourceCulture);
            }
        }
        
        public static string InvalidIPAddress {
            get {
                return ResourceManager.GetString("InvalidIPAddress", resourceCulture);
            }
        }
        
        public static string MacroHelpFileName {
            get {
                return ResourceManager.GetString("MacroHelpFileName", resourceCulture);
            }
        }
        
        public static string MaxValueIs {
            get {
                return ResourceManager.GetString("MaxValueIs", resourceCulture);
            }
        }
        
        public static string MinValueIs {
            get {
                return ResourceManager.GetString("MinValueIs", resourceCulture);
            }
        }
        
        public static string ProgramWillExit {
            get {
                return ResourceManager.GetString("ProgramWillExit", resourceCulture);
            }
        }
        
        public static string ProjectTransfer_EnterPassword {
            get {
                return ResourceManager.GetString("ProjectTransfer_EnterPassword", resourceCulture);
            }
        }
        
        public static string ProjectTransfer_EnterZipPassword {
            get {
                return ResourceManager.GetString("ProjectTransfer_EnterZipPassword", resourceCulture);
            }
        }
        
        public static string ProjectTransfer_PasswordDoNotMatch {
            get {
                return ResourceManager.GetString("ProjectTransfer_PasswordDoNotMatch", resourceCulture);
            }
        }
        
        public static string ProjectTransfer_ZipPasswordDoNotMatch {
            get {
                return ResourceManager.GetString("ProjectTransfer_ZipPasswordDoNotMatch", resourceCulture);
            }
        }
        
        public static string ReactivateDeprecatedChartTypesFeatureDescription {
            get {
                return ResourceManager.GetString("ReactivateDeprecatedChartTypesFeatureDescription", resourceCulture);
            }
        }
        
        public static string ReactivateDeprecatedChartTypesFeatureFriendlyName {
            get {
                return ResourceManager.GetString("ReactivateDeprecatedChartTypesFeatureFriendlyName", resourceCulture);
            }
        }
        
        public static string MajorMinorVersionControlFeature_Description {
            get {
                return ResourceManager.GetString("MajorMinorVersionControlFeature_Description", resourceCulture);
            }
        }
        
        public static string MajorMinorVersionControlFeature_FriendlyName {
            get {
                return ResourceManager.GetString("MajorMinorVersionControlFeature_FriendlyName", resourceCulture);
            }
        }
        
        public static string RecycleBin_Failure {
            get {
                return ResourceManager.GetString("RecycleBin_Failure", resourceCulture);
            }
        }
        
        public static string RelaxedDownloadControlFeature_Description {
            get {
                return ResourceManager.GetString("RelaxedDownloadControlFeature_Description", resourceCulture);
            }
        }
        
        public static string RelaxedDownloadControlFeature_FriendlyName {
            get {
                return ResourceManager.GetString("RelaxedDownloadControlFeature_FriendlyName", resourceCulture);
            }
        }
        
        public static string RememberZip_Description {
            get {
                return ResourceManager.GetString("RememberZip_Description", resourceCulture);
            }
        }
        
        public static string RememberZip_FriendlyName {
            get {
                return ResourceManager.GetString("RememberZip_FriendlyName", resourceCulture);
            }
        }
        
        public static string ShowExportOptionsDialog {
            get {
                return ResourceManager.GetString("ShowExportOptionsDialog", resourceCulture);
            }
        }
        
        public static string ShowExportOptionsDialog_Description {
            get {
                return ResourceManager.GetString("ShowExportOptionsDialog_Description", resourceCulture);
            }
        }
        
        public static string SideBySideInstallationInfoFeature_Description {
            get {
                return ResourceManager.GetString("SideBySideInstallationInfoFeature_Description", resourceCulture);
            }
        }
        
        public static string SideBySideInstallationInfoFeature_FriendlyName {
            get {
                return ResourceManager.GetString("SideBySideInstallationInfoFeature_FriendlyName", resourceCulture);
            }
        }
        
        public static string SyvivexNeedleAppearanceFeature_Description {
            get {
                return ResourceManager.GetString("SyvivexNeedleAppearanceFeature_Description", resourceCulture);
            }
        }
        
        public static string SyvivexNeedleAppearanceFeature_FriendlyName {
            get {
                return ResourceManager.GetString("SyvivexNeedleAppearanceFeature_FriendlyName", resourceCulture);
            }
        }
        
        public static string TemplateConflictingItem {
            get {
                return ResourceManager.GetString("TemplateConflictingItem", resourceCulture);
            }
        }
        
        public static string UsersGuide {
            get {
                return ResourceManager.GetString("UsersGuide", resourceCulture);
            }
        }
    }
}
