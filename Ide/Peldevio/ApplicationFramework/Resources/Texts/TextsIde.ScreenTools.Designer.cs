namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the screen, action, script and designer UI tools name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string DefaultTextInLabel {
            get {
                return ResourceManager.GetString("DefaultTextInLabel", resourceCulture);
            }
        }
        
        public static string PropertyPage_Name_Action {
            get {
                return ResourceManager.GetString("PropertyPage_Name_Action", resourceCulture);
            }
        }
        
        public static string ProjectSettingsSaveFailed {
            get {
                return ResourceManager.GetString("ProjectSettingsSaveFailed", resourceCulture);
            }
        }
        
        public static string ReportFormatPdf {
            get {
                return ResourceManager.GetString("ReportFormatPdf", resourceCulture);
            }
        }
        
        public static string ReportFormatBoth {
            get {
                return ResourceManager.GetString("ReportFormatBoth", resourceCulture);
            }
        }
        
        public static string ReportFormatExcel {
            get {
                return ResourceManager.GetString("ReportFormatExcel", resourceCulture);
            }
        }
        
        public static string ClipboardAccessError {
            get {
                return ResourceManager.GetString("ClipboardAccessError", resourceCulture);
            }
        }
        
        public static string DecreaseFontSizeUndoText {
            get {
                return ResourceManager.GetString("DecreaseFontSizeUndoText", resourceCulture);
            }
        }
    
        
        public static string ScreenEditorCommands_Group {
            get {
                return ResourceManager.GetString("ScreenEditorCommands_Group", resourceCulture);
            }
        }
        
        public static string ScreenEditorCommands_Ungroup {
            get {
                return ResourceManager.GetString("ScreenEditorCommands_Ungroup", resourceCulture);
            }
        }
        
        public static string ScreenEditor_Distirbute {
            get {
                return ResourceManager.GetString("ScreenEditor_Distirbute", resourceCulture);
            }
        }
        
        public static string Common_Objects {
            get {
                return ResourceManager.GetString("Common_Objects", resourceCulture);
            }
        }
        
        public static string SaveVariation_SupportInfoText {
            get {
                return ResourceManager.GetString("SaveVariation_SupportInfoText", resourceCulture);
            }
        }
        
        public static string SaveVariation_Title {
            get {
                return ResourceManager.GetString("SaveVariation_Title", resourceCulture);
            }
        }
        
        public static string FailedObjectUnsupportedXaml {
            get {
                return ResourceManager.GetString("FailedObjectUnsupportedXaml", resourceCulture);
            }
        }
        
        public static string FailedToCreateControl {
            get {
                return ResourceManager.GetString("FailedToCreateControl", resourceCulture);
            }
        }
    }
}
