namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the application commands (project, build and update commands) name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string UpdateDrivers_SaveProject {
            get {
                return ResourceManager.GetString("UpdateDrivers_SaveProject", resourceCulture);
            }
        }
        
        public static string DesignerAlreadyExistsMessage {
            get {
                return ResourceManager.GetString("DesignerAlreadyExistsMessage", resourceCulture);
            }
        }
        
        public static string DesignerAlreadyExistsCaption {
            get {
                return ResourceManager.GetString("DesignerAlreadyExistsCaption", resourceCulture);
            }
        }
        
        public static string ScreenGroupDeleteText {
            get {
                return ResourceManager.GetString("ScreenGroupDeleteText", resourceCulture);
            }
        }
        
        public static string ErrorMessageOnTryingToDeleteGroupWithLastScreens {
            get {
                return ResourceManager.GetString("ErrorMessageOnTryingToDeleteGroupWithLastScreens", resourceCulture);
            }
        }
    }
}
