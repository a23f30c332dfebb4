namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The command line error template the IXSATO welcome screen fills (in the same resources as the rest of the class).
    /// </summary>
    public partial class Texts {
        
        public static string CommandLineErrorTemplateForPath {
            get {
                return ResourceManager.GetString("CommandLineErrorTemplateForPath", resourceCulture);
            }
        }
    }
}
