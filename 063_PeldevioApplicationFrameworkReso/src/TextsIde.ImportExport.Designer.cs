namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the import/export and the project conversion name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string ErrorCouldNotCreateMapFor {
            get {
                return ResourceManager.GetString("ErrorCouldNotCreateMapFor", resourceCulture);
            }
        }
        
        public static string ExportWasCompleted {
            get {
                return ResourceManager.GetString("ExportWasCompleted", resourceCulture);
            }
        }
        
        public static string ImportDialog_APreviewCantBeCreated {
            get {
                return ResourceManager.GetString("ImportDialog_APreviewCantBeCreated", resourceCulture);
            }
        }
        
        public static string ImportDialog_NoItemsToImport {
            get {
                return ResourceManager.GetString("ImportDialog_NoItemsToImport", resourceCulture);
            }
        }
        
        public static string ImportDialog_Position {
            get {
                return ResourceManager.GetString("ImportDialog_Position", resourceCulture);
            }
        }
        
        public static string ImportDialog_WindowTitleAliases {
            get {
                return ResourceManager.GetString("ImportDialog_WindowTitleAliases", resourceCulture);
            }
        }
        
        public static string ImportFailedToOpenFileForErrorReport {
            get {
                return ResourceManager.GetString("ImportFailedToOpenFileForErrorReport", resourceCulture);
            }
        }
        
        public static string ImportItemsChanged {
            get {
                return ResourceManager.GetString("ImportItemsChanged", resourceCulture);
            }
        }
        
        public static string ImportWasAborted {
            get {
                return ResourceManager.GetString("ImportWasAborted", resourceCulture);
            }
        }
        
        public static string InvalidTagImportItemRemoved {
            get {
                return ResourceManager.GetString("InvalidTagImportItemRemoved", resourceCulture);
            }
        }
        
        public static string ScreenRotationNotSupported {
            get {
                return ResourceManager.GetString("ScreenRotationNotSupported", resourceCulture);
            }
        }
        
        public static string SelectImportItemsDialog_WindowTitleAliases {
            get {
                return ResourceManager.GetString("SelectImportItemsDialog_WindowTitleAliases", resourceCulture);
            }
        }
        
        public static string TagExportOptions {
            get {
                return ResourceManager.GetString("TagExportOptions", resourceCulture);
            }
        }
        
        public static string TagImportOptions {
            get {
                return ResourceManager.GetString("TagImportOptions", resourceCulture);
            }
        }
        
        public static string ViewLogForMoreInfo {
            get {
                return ResourceManager.GetString("ViewLogForMoreInfo", resourceCulture);
            }
        }
    }
}
