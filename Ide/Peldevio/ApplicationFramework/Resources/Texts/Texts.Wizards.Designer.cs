namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the new project wizard's location page looks up (in the same resources as the rest of the class).
    /// </summary>
    public partial class Texts {
        
        public static string NameTextCaption {
            get {
                return ResourceManager.GetString("NameTextCaption", resourceCulture);
            }
        }
        
        public static string SolutionNameTextCaption {
            get {
                return ResourceManager.GetString("SolutionNameTextCaption", resourceCulture);
            }
        }
        
        public static string LocationTextCaption {
            get {
                return ResourceManager.GetString("LocationTextCaption", resourceCulture);
            }
        }
        
        public static string Browse_ButtonTextCaption {
            get {
                return ResourceManager.GetString("Browse_ButtonTextCaption", resourceCulture);
            }
        }
    }
}
