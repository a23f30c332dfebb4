namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the IDE's script editor (Tools.Script), options dialog and print-screen action editor name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string EnableCertificateVerificationWarning {
            get {
                return ResourceManager.GetString("EnableCertificateVerificationWarning", resourceCulture);
            }
        }
        
        public static string EventTreeView_HookupAllExistingEventHandlerForAllTags {
            get {
                return ResourceManager.GetString("EventTreeView_HookupAllExistingEventHandlerForAllTags", resourceCulture);
            }
        }
        
        public static string EventTreeView_HookupAllExistingEventHandler {
            get {
                return ResourceManager.GetString("EventTreeView_HookupAllExistingEventHandler", resourceCulture);
            }
        }
        
        public static string FailedToAdd3rdPartyNuGetAssembliesToScriptEditor {
            get {
                return ResourceManager.GetString("FailedToAdd3rdPartyNuGetAssembliesToScriptEditor", resourceCulture);
            }
        }
        
        public static string UnsupportedAction {
            get {
                return ResourceManager.GetString("UnsupportedAction", resourceCulture);
            }
        }
        
        public static string ScriptHelpFileName {
            get {
                return ResourceManager.GetString("ScriptHelpFileName", resourceCulture);
            }
        }
    }
}
