namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the driver help service looks up (in the same resources as the rest of the class).
    /// </summary>
    public partial class Texts {
        
        public static string DriverOnlineDocError_BadInternetString {
            get {
                return ResourceManager.GetString("DriverOnlineDocError_BadInternetString", resourceCulture);
            }
        }
        
        public static string DriverOnlineDocError_MsgBoxErrorCode {
            get {
                return ResourceManager.GetString("DriverOnlineDocError_MsgBoxErrorCode", resourceCulture);
            }
        }
        
        public static string DriverOnlineDocError_MsgBoxMainString {
            get {
                return ResourceManager.GetString("DriverOnlineDocError_MsgBoxMainString", resourceCulture);
            }
        }
        
        public static string DriverOnlineDocError_MsgBoxTitle {
            get {
                return ResourceManager.GetString("DriverOnlineDocError_MsgBoxTitle", resourceCulture);
            }
        }
        
        public static string DriverOnlineDocWarning_UntrustedHostString {
            get {
                return ResourceManager.GetString("DriverOnlineDocWarning_UntrustedHostString", resourceCulture);
            }
        }
        
        public static string DriverOnlineDocWarning_FetchDocString {
            get {
                return ResourceManager.GetString("DriverOnlineDocWarning_FetchDocString", resourceCulture);
            }
        }
        
        public static string DriverOnlineDocWarning_UntrustedHostMsgBoxTitle {
            get {
                return ResourceManager.GetString("DriverOnlineDocWarning_UntrustedHostMsgBoxTitle", resourceCulture);
            }
        }
    }
}
