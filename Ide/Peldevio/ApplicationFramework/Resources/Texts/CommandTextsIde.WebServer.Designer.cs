namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The command text the web server validator (the IDE's WebServer) names that the other CommandTextsIde files do not hold; looked up like their own.
    /// </summary>
    public partial class CommandTextsIde {
        
        public static string WebServer {
            get {
                return ResourceManager.GetString("WebServer", resourceCulture);
            }
        }
    }
}
