namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the IDE's feature tools (018) name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string DataLogger_ReservedNameMessage {
            get {
                return ResourceManager.GetString("DataLogger_ReservedNameMessage", resourceCulture);
            }
        }
        
        public static string InvalidLanguage {
            get {
                return ResourceManager.GetString("InvalidLanguage", resourceCulture);
            }
        }
        
        public static string KeyboardLayoutNotSupported {
            get {
                return ResourceManager.GetString("KeyboardLayoutNotSupported", resourceCulture);
            }
        }
    }
}
