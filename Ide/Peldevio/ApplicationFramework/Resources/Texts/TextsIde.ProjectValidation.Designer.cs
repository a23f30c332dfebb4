namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the project manager's validators (long file paths, referenced assemblies, item designers) name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string DecreasePath {
            get {
                return ResourceManager.GetString("DecreasePath", resourceCulture);
            }
        }
        
        public static string ProjectTooDeep {
            get {
                return ResourceManager.GetString("ProjectTooDeep", resourceCulture);
            }
        }
        
        public static string ReferencedAssemblyNameConflict {
            get {
                return ResourceManager.GetString("ReferencedAssemblyNameConflict", resourceCulture);
            }
        }
        
        public static string ReferencedAssemblyNotFound {
            get {
                return ResourceManager.GetString("ReferencedAssemblyNotFound", resourceCulture);
            }
        }
        
        public static string ReferenceIsNotConnectedToTag {
            get {
                return ResourceManager.GetString("ReferenceIsNotConnectedToTag", resourceCulture);
            }
        }
        
        public static string ValidationErrorOutputFolderMissing {
            get {
                return ResourceManager.GetString("ValidationErrorOutputFolderMissing", resourceCulture);
            }
        }
        
        public static string ValidationErrorWrongDebugLevel {
            get {
                return ResourceManager.GetString("ValidationErrorWrongDebugLevel", resourceCulture);
            }
        }
        
        public static string ValidationErrorAssembliesFullNamesNotMatching {
            get {
                return ResourceManager.GetString("ValidationErrorAssembliesFullNamesNotMatching", resourceCulture);
            }
        }
        
        public static string ValidationErrorAssembliesFileVersionsNotMatching {
            get {
                return ResourceManager.GetString("ValidationErrorAssembliesFileVersionsNotMatching", resourceCulture);
            }
        }
    }
}
