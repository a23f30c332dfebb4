namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the project manager core (ProjectManager, Project, project items) names that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string AProjectAlreadyExistsDoYouWantASubdirectoryCreated {
            get {
                return ResourceManager.GetString("AProjectAlreadyExistsDoYouWantASubdirectoryCreated", resourceCulture);
            }
        }
        
        public static string ConfirmCreateSubdirectoryForProject {
            get {
                return ResourceManager.GetString("ConfirmCreateSubdirectoryForProject", resourceCulture);
            }
        }
        
        public static string ControllerNotLoaded {
            get {
                return ResourceManager.GetString("ControllerNotLoaded", resourceCulture);
            }
        }
        
        public static string CouldNotCreateDestinationDirectory {
            get {
                return ResourceManager.GetString("CouldNotCreateDestinationDirectory", resourceCulture);
            }
        }
        
        public static string CouldNotExpandProject {
            get {
                return ResourceManager.GetString("CouldNotExpandProject", resourceCulture);
            }
        }
        
        public static string CreatingOPCServer {
            get {
                return ResourceManager.GetString("CreatingOPCServer", resourceCulture);
            }
        }
        
        public static string DesignerDoesNotAllowMultipleFormat {
            get {
                return ResourceManager.GetString("DesignerDoesNotAllowMultipleFormat", resourceCulture);
            }
        }
        
        public static string DesignerProjectItem_InvalidName {
            get {
                return ResourceManager.GetString("DesignerProjectItem_InvalidName", resourceCulture);
            }
        }
        
        public static string DestinationFolderContainsFilesSelectEmptyFolder {
            get {
                return ResourceManager.GetString("DestinationFolderContainsFilesSelectEmptyFolder", resourceCulture);
            }
        }
        
        public static string DontShowProjectLoadErrorList {
            get {
                return ResourceManager.GetString("DontShowProjectLoadErrorList", resourceCulture);
            }
        }
        
        public static string ExpandCompressedProjectDialogWindow_Title {
            get {
                return ResourceManager.GetString("ExpandCompressedProjectDialogWindow_Title", resourceCulture);
            }
        }
        
        public static string ExpandingCompressedProject {
            get {
                return ResourceManager.GetString("ExpandingCompressedProject", resourceCulture);
            }
        }
        
        public static string FailedToBackupProject {
            get {
                return ResourceManager.GetString("FailedToBackupProject", resourceCulture);
            }
        }
        
        public static string FailedToBackupProjectTitle {
            get {
                return ResourceManager.GetString("FailedToBackupProjectTitle", resourceCulture);
            }
        }
        
        public static string FailedToGetDesignerInfoFormat {
            get {
                return ResourceManager.GetString("FailedToGetDesignerInfoFormat", resourceCulture);
            }
        }
        
        public static string InvalidOrMissingPassword {
            get {
                return ResourceManager.GetString("InvalidOrMissingPassword", resourceCulture);
            }
        }
        
        public static string ProjectCantRun {
            get {
                return ResourceManager.GetString("ProjectCantRun", resourceCulture);
            }
        }
        
        public static string ProjectDoesNotAllowThisProjectItem {
            get {
                return ResourceManager.GetString("ProjectDoesNotAllowThisProjectItem", resourceCulture);
            }
        }
        
        public static string ProjectManagerImport_ImportedScreens {
            get {
                return ResourceManager.GetString("ProjectManagerImport_ImportedScreens", resourceCulture);
            }
        }
        
        public static string ProjectManager_UnsupportedProjectDueToIntegratorDiscontinued {
            get {
                return ResourceManager.GetString("ProjectManager_UnsupportedProjectDueToIntegratorDiscontinued", resourceCulture);
            }
        }
        
        public static string ProjectPathDriveDoesNotExist {
            get {
                return ResourceManager.GetString("ProjectPathDriveDoesNotExist", resourceCulture);
            }
        }
        
        public static string Project_UpdateFeatureDependencies_ConflictingHashes {
            get {
                return ResourceManager.GetString("Project_UpdateFeatureDependencies_ConflictingHashes", resourceCulture);
            }
        }
        
        public static string RebuildFailedHeader {
            get {
                return ResourceManager.GetString("RebuildFailedHeader", resourceCulture);
            }
        }
        
        public static string SaveAsFailed {
            get {
                return ResourceManager.GetString("SaveAsFailed", resourceCulture);
            }
        }
        
        public static string SaveAsFailedDetails {
            get {
                return ResourceManager.GetString("SaveAsFailedDetails", resourceCulture);
            }
        }
        
        public static string SavingProjectToCompressedFile {
            get {
                return ResourceManager.GetString("SavingProjectToCompressedFile", resourceCulture);
            }
        }
        
        public static string ShowProjectLoadErrorList {
            get {
                return ResourceManager.GetString("ShowProjectLoadErrorList", resourceCulture);
            }
        }
        
        public static string ProjectSizeToolStripLabel_3xTargetSize {
            get {
                return ResourceManager.GetString("ProjectSizeToolStripLabel_3xTargetSize", resourceCulture);
            }
        }
        
        public static string ProjectSizeToolStripLabel_3xTargetSizeSDCardSize {
            get {
                return ResourceManager.GetString("ProjectSizeToolStripLabel_3xTargetSizeSDCardSize", resourceCulture);
            }
        }
        
        public static string ProjectSizeToolStripLabel_3xTerminalMemorySizeWithAdditionSize {
            get {
                return ResourceManager.GetString("ProjectSizeToolStripLabel_3xTerminalMemorySizeWithAdditionSize", resourceCulture);
            }
        }
        
        public static string ProjectSizeToolStripLabel_3xTerminalMemorySizeWithAdditionSizeAndSDCardStorage {
            get {
                return ResourceManager.GetString("ProjectSizeToolStripLabel_3xTerminalMemorySizeWithAdditionSizeAndSDCardStorage", resourceCulture);
            }
        }
        
        public static string SystemSettingsNoLongerSupported_Sensitive_Removed {
            get {
                return ResourceManager.GetString("SystemSettingsNoLongerSupported_Sensitive_Removed", resourceCulture);
            }
        }
        
        public static string TransferProject {
            get {
                return ResourceManager.GetString("TransferProject", resourceCulture);
            }
        }
        
        public static string FailedPublishProject {
            get {
                return ResourceManager.GetString("FailedPublishProject", resourceCulture);
            }
        }
        
        public static string TargetDirectoryTooDeep {
            get {
                return ResourceManager.GetString("TargetDirectoryTooDeep", resourceCulture);
            }
        }
        
        public static string ExportingProjectToFolderReplacingFiles {
            get {
                return ResourceManager.GetString("ExportingProjectToFolderReplacingFiles", resourceCulture);
            }
        }
        
        public static string Controller {
            get {
                return ResourceManager.GetString("Controller", resourceCulture);
            }
        }
        
        public static string ProjectScreenTemplateAlreadyExists {
            get {
                return ResourceManager.GetString("ProjectScreenTemplateAlreadyExists", resourceCulture);
            }
        }
        
        public static string UnsupportedSystemSettings {
            get {
                return ResourceManager.GetString("UnsupportedSystemSettings", resourceCulture);
            }
        }
        
        public static string SystemSettingsNoLongerSupportedInThisVersion {
            get {
                return ResourceManager.GetString("SystemSettingsNoLongerSupportedInThisVersion", resourceCulture);
            }
        }
        
        public static string ForMoreInformationPleaseClickInTheLinkBelow {
            get {
                return ResourceManager.GetString("ForMoreInformationPleaseClickInTheLinkBelow", resourceCulture);
            }
        }
        
        public static string SystemSettings {
            get {
                return ResourceManager.GetString("SystemSettings", resourceCulture);
            }
        }
        
        public static string TopicB9C46624ADF8F5B8 {
            get {
                return ResourceManager.GetString("TopicB9C46624ADF8F5B8", resourceCulture);
            }
        }
        
        public static string ShowBuildErrorAboutUnsupportedSystemSettings {
            get {
                return ResourceManager.GetString("ShowBuildErrorAboutUnsupportedSystemSettings", resourceCulture);
            }
        }
    }
}
