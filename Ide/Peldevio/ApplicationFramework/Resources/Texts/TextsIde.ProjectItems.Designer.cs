namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the project model's items, factories and validators name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string BecauseSpaceStr {
            get {
                return ResourceManager.GetString("BecauseSpaceStr", resourceCulture);
            }
        }
        
        public static string CompressedFileDidNotContainValidProject {
            get {
                return ResourceManager.GetString("CompressedFileDidNotContainValidProject", resourceCulture);
            }
        }
        
        public static string ControllerIsMissing3xDriver {
            get {
                return ResourceManager.GetString("ControllerIsMissing3xDriver", resourceCulture);
            }
        }
        
        public static string ControllerIsMissingConvertedDriver {
            get {
                return ResourceManager.GetString("ControllerIsMissingConvertedDriver", resourceCulture);
            }
        }
        
        public static string CouldNotDeleteFilesFromFolder {
            get {
                return ResourceManager.GetString("CouldNotDeleteFilesFromFolder", resourceCulture);
            }
        }
        
        public static string DetectedSerialPortConflict {
            get {
                return ResourceManager.GetString("DetectedSerialPortConflict", resourceCulture);
            }
        }
        
        public static string DetectedSerialPortModeConflict {
            get {
                return ResourceManager.GetString("DetectedSerialPortModeConflict", resourceCulture);
            }
        }
        
        public static string DetectedServerPortConflict {
            get {
                return ResourceManager.GetString("DetectedServerPortConflict", resourceCulture);
            }
        }
        
        public static string GdeMissing {
            get {
                return ResourceManager.GetString("GdeMissing", resourceCulture);
            }
        }
        
        public static string ImportFileVersionBelowMinimumDesignerImport {
            get {
                return ResourceManager.GetString("ImportFileVersionBelowMinimumDesignerImport", resourceCulture);
            }
        }
        
        public static string ImportFileVersionIsNotSameAsDesignerVersion {
            get {
                return ResourceManager.GetString("ImportFileVersionIsNotSameAsDesignerVersion", resourceCulture);
            }
        }
        
        public static string ProjectCannotBeOpened {
            get {
                return ResourceManager.GetString("ProjectCannotBeOpened", resourceCulture);
            }
        }
        
        public static string ProjectContainsUnsupportedTarget {
            get {
                return ResourceManager.GetString("ProjectContainsUnsupportedTarget", resourceCulture);
            }
        }
        
        public static string ProjectContainsUnsupportedTargetDesc {
            get {
                return ResourceManager.GetString("ProjectContainsUnsupportedTargetDesc", resourceCulture);
            }
        }
        
        public static string ProjectManager_CheckFeatureState_FeaturesLackingCaption {
            get {
                return ResourceManager.GetString("ProjectManager_CheckFeatureState_FeaturesLackingCaption", resourceCulture);
            }
        }
        
        public static string ProjectManager_CheckFeatureState_FeaturesNotActivated {
            get {
                return ResourceManager.GetString("ProjectManager_CheckFeatureState_FeaturesNotActivated", resourceCulture);
            }
        }
        
        public static string ProjectManager_CheckFeatureState_ProjectIncompatibleCaption {
            get {
                return ResourceManager.GetString("ProjectManager_CheckFeatureState_ProjectIncompatibleCaption", resourceCulture);
            }
        }
        
        public static string ProjectManager_CheckGapItems_DevicesPropertyPageCaption {
            get {
                return ResourceManager.GetString("ProjectManager_CheckGapItems_DevicesPropertyPageCaption", resourceCulture);
            }
        }
        
        public static string ProjectManager_CheckGapItems_GapOccuredText {
            get {
                return ResourceManager.GetString("ProjectManager_CheckGapItems_GapOccuredText", resourceCulture);
            }
        }
        
        public static string ProjectManager_CheckGapItems_NoGapSupportCaption {
            get {
                return ResourceManager.GetString("ProjectManager_CheckGapItems_NoGapSupportCaption", resourceCulture);
            }
        }
        
        public static string ProjectToOldFor3xUpgrade {
            get {
                return ResourceManager.GetString("ProjectToOldFor3xUpgrade", resourceCulture);
            }
        }
        
        public static string ServerTcp {
            get {
                return ResourceManager.GetString("ServerTcp", resourceCulture);
            }
        }
        
        public static string ServerUdp {
            get {
                return ResourceManager.GetString("ServerUdp", resourceCulture);
            }
        }
        
        public static string SystemRequirements {
            get {
                return ResourceManager.GetString("SystemRequirements", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureDetails {
            get {
                return ResourceManager.GetString("UnsupportedFeatureDetails", resourceCulture);
            }
        }
    }
}
