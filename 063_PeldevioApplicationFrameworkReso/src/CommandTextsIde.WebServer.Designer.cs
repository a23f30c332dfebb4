namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The command text the web server validator (018 WebServer) names that the other CommandTextsIde files do not hold; looked up like their own.
    /// </summary>
    public partial class CommandTextsIde {
        
        public static string WebServer {
            get {
                return ResourceManager.GetString("WebServer", resourceCulture);
            }
        }
    }
}
