namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the project tools (features, settings import, local property bindings) name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string Aliases {
            get {
                return ResourceManager.GetString("Aliases", resourceCulture);
            }
        }
        
        
        
        public static string MutuallyExclusiveFeature_StartupError {
            get {
                return ResourceManager.GetString("MutuallyExclusiveFeature_StartupError", resourceCulture);
            }
        }
        
        public static string MutuallyExclusiveFeature_Message {
            get {
                return ResourceManager.GetString("MutuallyExclusiveFeature_Message", resourceCulture);
            }
        }
        
        public static string Features {
            get {
                return ResourceManager.GetString("Features", resourceCulture);
            }
        }
        
        public static string RecentProjects {
            get {
                return ResourceManager.GetString("RecentProjects", resourceCulture);
            }
        }
        
        public static string ComponentLibraries {
            get {
                return ResourceManager.GetString("ComponentLibraries", resourceCulture);
            }
        }
        
        public static string SchematicDiagramPalette {
            get {
                return ResourceManager.GetString("SchematicDiagramPalette", resourceCulture);
            }
        }
        
        public static string NoItemsFoundToImport {
            get {
                return ResourceManager.GetString("NoItemsFoundToImport", resourceCulture);
            }
        }
        
        public static string ImportedItemsFromPreviousVersion {
            get {
                return ResourceManager.GetString("ImportedItemsFromPreviousVersion", resourceCulture);
            }
        }
        
        public static string ApplicationMustBeRestartedToImportSettings {
            get {
                return ResourceManager.GetString("ApplicationMustBeRestartedToImportSettings", resourceCulture);
            }
        }
        
        public static string ApplicationMustBeRestartedToFunctionTitle {
            get {
                return ResourceManager.GetString("ApplicationMustBeRestartedToFunctionTitle", resourceCulture);
            }
        }
        
        public static string ImportSettingsFromPreviousVersion {
            get {
                return ResourceManager.GetString("ImportSettingsFromPreviousVersion", resourceCulture);
            }
        }
        
        public static string ImportSettings {
            get {
                return ResourceManager.GetString("ImportSettings", resourceCulture);
            }
        }

    }
}
