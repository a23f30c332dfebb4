namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the terminal target change service (Tools.Terminal.TerminalChange) names that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string ActionPropertyWarningFormat {
            get {
                return ResourceManager.GetString("ActionPropertyWarningFormat", resourceCulture);
            }
        }
        
        public static string InvalidActionTrigger_Message {
            get {
                return ResourceManager.GetString("InvalidActionTrigger_Message", resourceCulture);
            }
        }
        
        public static string LogHeaderInformation {
            get {
                return ResourceManager.GetString("LogHeaderInformation", resourceCulture);
            }
        }
        
        public static string OutlineProportion {
            get {
                return ResourceManager.GetString("OutlineProportion", resourceCulture);
            }
        }
        
        public static string Property_BlinkDynamics {
            get {
                return ResourceManager.GetString("Property_BlinkDynamics", resourceCulture);
            }
        }
        
        public static string Property_BlinkInterval {
            get {
                return ResourceManager.GetString("Property_BlinkInterval", resourceCulture);
            }
        }
        
        public static string Property_Fill {
            get {
                return ResourceManager.GetString("Property_Fill", resourceCulture);
            }
        }
        
        public static string Property_Height {
            get {
                return ResourceManager.GetString("Property_Height", resourceCulture);
            }
        }
        
        public static string Property_Opacity {
            get {
                return ResourceManager.GetString("Property_Opacity", resourceCulture);
            }
        }
        
        public static string Property_Outline {
            get {
                return ResourceManager.GetString("Property_Outline", resourceCulture);
            }
        }
        
        public static string Property_Rotation {
            get {
                return ResourceManager.GetString("Property_Rotation", resourceCulture);
            }
        }
        
        public static string Property_ScaleColor {
            get {
                return ResourceManager.GetString("Property_ScaleColor", resourceCulture);
            }
        }
        
        public static string Property_Width {
            get {
                return ResourceManager.GetString("Property_Width", resourceCulture);
            }
        }
        
        public static string StorageProviderChange {
            get {
                return ResourceManager.GetString("StorageProviderChange", resourceCulture);
            }
        }
        
        public static string TerminalChangeActionRemoved {
            get {
                return ResourceManager.GetString("TerminalChangeActionRemoved", resourceCulture);
            }
        }
        
        public static string TerminalChangeLogInterval {
            get {
                return ResourceManager.GetString("TerminalChangeLogInterval", resourceCulture);
            }
        }
        
        public static string TerminalChangeNotSupportedAsConfiguredObject {
            get {
                return ResourceManager.GetString("TerminalChangeNotSupportedAsConfiguredObject", resourceCulture);
            }
        }
        
        public static string TerminalChangeNotSupportedKeyboard {
            get {
                return ResourceManager.GetString("TerminalChangeNotSupportedKeyboard", resourceCulture);
            }
        }
        
        public static string TerminalChangeNotSupportedPropertyDynamics {
            get {
                return ResourceManager.GetString("TerminalChangeNotSupportedPropertyDynamics", resourceCulture);
            }
        }
        
        public static string TerminalChangeNotSupportedTag {
            get {
                return ResourceManager.GetString("TerminalChangeNotSupportedTag", resourceCulture);
            }
        }
        
        public static string TerminalChangeOpcClassicDefaultValueWarning {
            get {
                return ResourceManager.GetString("TerminalChangeOpcClassicDefaultValueWarning", resourceCulture);
            }
        }
        
        public static string TerminalChangeOpcClassicExportControllerNotSupported {
            get {
                return ResourceManager.GetString("TerminalChangeOpcClassicExportControllerNotSupported", resourceCulture);
            }
        }
        
        public static string TerminalChangeOpcClassicNotSupported {
            get {
                return ResourceManager.GetString("TerminalChangeOpcClassicNotSupported", resourceCulture);
            }
        }
        
        public static string TerminalChangePollGroupInterval {
            get {
                return ResourceManager.GetString("TerminalChangePollGroupInterval", resourceCulture);
            }
        }
        
        public static string TerminalChangeStorageChanged {
            get {
                return ResourceManager.GetString("TerminalChangeStorageChanged", resourceCulture);
            }
        }
        
        public static string TerminalTargetChangeService_NotPossibleToChangeBackToTheCurrentTarget {
            get {
                return ResourceManager.GetString("TerminalTargetChangeService_NotPossibleToChangeBackToTheCurrentTarget", resourceCulture);
            }
        }
        
        public static string TerminalTargetChangeService_SavedClosedAndReopened {
            get {
                return ResourceManager.GetString("TerminalTargetChangeService_SavedClosedAndReopened", resourceCulture);
            }
        }
    }
}
