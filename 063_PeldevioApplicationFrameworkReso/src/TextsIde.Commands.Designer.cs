namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the application commands (project, build and update commands) name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string SelectDatabaseLocationTextSd {
            get {
                return ResourceManager.GetString("SelectDatabaseLocationTextSd", resourceCulture);
            }
        }
        
        public static string SelectDatabaseLocationTextInternal {
            get {
                return ResourceManager.GetString("SelectDatabaseLocationTextInternal", resourceCulture);
            }
        }
        
        public static string ReadMore {
            get {
                return ResourceManager.GetString("ReadMore", resourceCulture);
            }
        }
        
        public static string SaveToSdCard {
            get {
                return ResourceManager.GetString("SaveToSdCard", resourceCulture);
            }
        }
        
        public static string SaveToInternalStorage {
            get {
                return ResourceManager.GetString("SaveToInternalStorage", resourceCulture);
            }
        }
        
        public static string SelectDatabaseLocationCaption {
            get {
                return ResourceManager.GetString("SelectDatabaseLocationCaption", resourceCulture);
            }
        }
        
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
        
        public static string DeletingHeader {
            get {
                return ResourceManager.GetString("DeletingHeader", resourceCulture);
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
