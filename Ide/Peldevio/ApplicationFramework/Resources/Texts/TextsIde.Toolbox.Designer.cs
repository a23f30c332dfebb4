namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the IDE's toolbox and navigation manager name; looked up like the others.
    /// </summary>
    public partial class TextsIde {
        
        public static string DefaultControlsViewModel_Title {
            get {
                return ResourceManager.GetString("DefaultControlsViewModel_Title", resourceCulture);
            }
        }
        
        public static string ControlBrowser_SelectExternalAssemblyFile {
            get {
                return ResourceManager.GetString("ControlBrowser_SelectExternalAssemblyFile", resourceCulture);
            }
        }
        
        public static string RecommendedUpgradeToLaterVersionOfNetFramework {
            get {
                return ResourceManager.GetString("RecommendedUpgradeToLaterVersionOfNetFramework", resourceCulture);
            }
        }
    }
}
