namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources {
    
    
    /// <summary>
    ///   The text the template merge runner reports when a project file to merge is missing (in the same resources as the rest of the class).
    /// </summary>
    public partial class MergeUiTextsIde {
        
        public static string MergeExecute_Argument1Exception {
            get {
                return ResourceManager.GetString("MergeExecute_Argument1Exception", s_resourceCulture);
            }
        }
    }
}
