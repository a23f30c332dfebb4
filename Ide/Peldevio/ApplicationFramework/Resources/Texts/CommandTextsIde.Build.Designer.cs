namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The command texts the server validators (the IDE's FtpServer, OpcUaServer, VncServer) name that CommandTextsIde.Designer.cs does not hold; looked up like its own.
    /// </summary>
    public partial class CommandTextsIde {
        
        public static string Ftp {
            get {
                return ResourceManager.GetString("Ftp", resourceCulture);
            }
        }
        
        public static string OpcUaServer {
            get {
                return ResourceManager.GetString("OpcUaServer", resourceCulture);
            }
        }
        
        public static string RemoteAccess {
            get {
                return ResourceManager.GetString("RemoteAccess", resourceCulture);
            }
        }
    }
}
