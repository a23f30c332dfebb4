namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the IDE's action editors look up that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string AlarmViewerSelect {
            get {
                return ResourceManager.GetString("AlarmViewerSelect", resourceCulture);
            }
        }
        
        public static string DataLogger_ClearNotification {
            get {
                return ResourceManager.GetString("DataLogger_ClearNotification", resourceCulture);
            }
        }
        
        public static string SelectCategory {
            get {
                return ResourceManager.GetString("SelectCategory", resourceCulture);
            }
        }
        
        public static string SystemSettingsDisplay {
            get {
                return ResourceManager.GetString("SystemSettingsDisplay", resourceCulture);
            }
        }
        
        public static string SystemSettingsNetwork {
            get {
                return ResourceManager.GetString("SystemSettingsNetwork", resourceCulture);
            }
        }
        
        public static string SystemSettingsDateTime {
            get {
                return ResourceManager.GetString("SystemSettingsDateTime", resourceCulture);
            }
        }
    }
}
