namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the global controller designer's pages name; looked up like the other TextsIde files.
    /// </summary>
    public partial class TextsIde {
        
        public static string DeleteController {
            get {
                return ResourceManager.GetString("DeleteController", resourceCulture);
            }
        }
        
        public static string SaveProjectWhenRenamingMsg {
            get {
                return ResourceManager.GetString("SaveProjectWhenRenamingMsg", resourceCulture);
            }
        }
        
        public static string Exception_Socket_Message {
            get {
                return ResourceManager.GetString("Exception_Socket_Message", resourceCulture);
            }
        }
        
        public static string StructuredTagsControlViewModel_Title {
            get {
                return ResourceManager.GetString("StructuredTagsControlViewModel_Title", resourceCulture);
            }
        }
        
        public static string StructuredTagsControlViewModel_Message {
            get {
                return ResourceManager.GetString("StructuredTagsControlViewModel_Message", resourceCulture);
            }
        }
        
        public static string AnOpcTagIsNotOrSometimesNotUsedAsIndexRegister {
            get {
                return ResourceManager.GetString("AnOpcTagIsNotOrSometimesNotUsedAsIndexRegister", resourceCulture);
            }
        }
        
        public static string TagsControlDeleteTag {
            get {
                return ResourceManager.GetString("TagsControlDeleteTag", resourceCulture);
            }
        }
        
        public static string RemoveUnusedTagsButtonCaption {
            get {
                return ResourceManager.GetString("RemoveUnusedTagsButtonCaption", resourceCulture);
            }
        }
        
        public static string TagsControlSynchronize {
            get {
                return ResourceManager.GetString("TagsControlSynchronize", resourceCulture);
            }
        }
        
        public static string CrossReferenceOutOfSyncForRemoveUnusedTags {
            get {
                return ResourceManager.GetString("CrossReferenceOutOfSyncForRemoveUnusedTags", resourceCulture);
            }
        }
    }
}
