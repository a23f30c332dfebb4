namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the window manager's docking windows name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string DockingWindowCloseAll {
            get {
                return ResourceManager.GetString("DockingWindowCloseAll", resourceCulture);
            }
        }
        
        public static string DockingWindowCloseAllButThis {
            get {
                return ResourceManager.GetString("DockingWindowCloseAllButThis", resourceCulture);
            }
        }
        
        public static string AppDataRoamingMustBeCleared {
            get {
                return ResourceManager.GetString("AppDataRoamingMustBeCleared", resourceCulture);
            }
        }
        
        public static string AppDataRoamingMustBeClearedTitle {
            get {
                return ResourceManager.GetString("AppDataRoamingMustBeClearedTitle", resourceCulture);
            }
        }
    }
}
