namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the legacy action validator and the action service look up (in the same resources as the rest of the class).
    /// </summary>
    public partial class TextsIde {
        
        public static string LegacyAction_Message {
            get {
                return ResourceManager.GetString("LegacyAction_Message", resourceCulture);
            }
        }
        
        public static string LegacyActionBacklight_Message {
            get {
                return ResourceManager.GetString("LegacyActionBacklight_Message", resourceCulture);
            }
        }
        
        public static string LegacyAction_GenericMessage {
            get {
                return ResourceManager.GetString("LegacyAction_GenericMessage", resourceCulture);
            }
        }
        
        public static string LegacyActionParamInfoPrint {
            get {
                return ResourceManager.GetString("LegacyActionParamInfoPrint", resourceCulture);
            }
        }
        
        public static string LegacyActionParamInfoPrintScreen {
            get {
                return ResourceManager.GetString("LegacyActionParamInfoPrintScreen", resourceCulture);
            }
        }
        
        public static string ShowSystemSettings {
            get {
                return ResourceManager.GetString("ShowSystemSettings", resourceCulture);
            }
        }
        
        public static string RecentActionsGroupName {
            get {
                return ResourceManager.GetString("RecentActionsGroupName", resourceCulture);
            }
        }
            
        public static string StorageSelector_CheckboxCaption {
            get {
                return ResourceManager.GetString("StorageSelector_CheckboxCaption", resourceCulture);
            }
        }
    }
}
