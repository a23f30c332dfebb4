namespace Peldevio.ApplicationFramework.Controls.Properties {
    
    
    /// <summary>
    ///   The controls' own texts (their .resx is not in the repository; a missing text reads as null).
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Peldevio.ApplicationFramework.Controls.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string ArgumentNotNull {
            get {
                return ResourceManager.GetString("ArgumentNotNull");
            }
        }
        
        internal static string InvalidAdaptedObject {
            get {
                return ResourceManager.GetString("InvalidAdaptedObject");
            }
        }
        
        internal static string OpenScreen_ExceptionMessage {
            get {
                return ResourceManager.GetString("OpenScreen_ExceptionMessage");
            }
        }
        
        internal static string PreviewMouseDown_ExceptionMessage {
            get {
                return ResourceManager.GetString("PreviewMouseDown_ExceptionMessage");
            }
        }
        
        internal static string PreviewMouseMove_ExceptionMessage {
            get {
                return ResourceManager.GetString("PreviewMouseMove_ExceptionMessage");
            }
        }
    }
}
