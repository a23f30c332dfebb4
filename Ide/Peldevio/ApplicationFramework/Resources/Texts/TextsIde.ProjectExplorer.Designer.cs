namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the project explorer (its tool, screen explorer, screen groups and context menus) names that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string AddToScreenGroup {
            get {
                return ResourceManager.GetString("AddToScreenGroup", resourceCulture);
            }
        }
        
        public static string AllScreens {
            get {
                return ResourceManager.GetString("AllScreens", resourceCulture);
            }
        }
        
        public static string DesignerProjectItem_Add {
            get {
                return ResourceManager.GetString("DesignerProjectItem_Add", resourceCulture);
            }
        }
        
        public static string DesignerProjectItem_Delete {
            get {
                return ResourceManager.GetString("DesignerProjectItem_Delete", resourceCulture);
            }
        }
        
        public static string DesignerProjectItem_Import {
            get {
                return ResourceManager.GetString("DesignerProjectItem_Import", resourceCulture);
            }
        }
        
        public static string DesignerProjectItem_Rename {
            get {
                return ResourceManager.GetString("DesignerProjectItem_Rename", resourceCulture);
            }
        }
        
        public static string DesignerProjectItem_Show {
            get {
                return ResourceManager.GetString("DesignerProjectItem_Show", resourceCulture);
            }
        }
        
        public static string ExportRecipe {
            get {
                return ResourceManager.GetString("ExportRecipe", resourceCulture);
            }
        }
        
        public static string ProjectExplorerTitle {
            get {
                return ResourceManager.GetString("ProjectExplorerTitle", resourceCulture);
            }
        }
        
        public static string RemoveFromScreenGroup {
            get {
                return ResourceManager.GetString("RemoveFromScreenGroup", resourceCulture);
            }
        }
        
        public static string RootNewProjectName {
            get {
                return ResourceManager.GetString("RootNewProjectName", resourceCulture);
            }
        }
        
        public static string ScreenDesignerProjectItem_Public {
            get {
                return ResourceManager.GetString("ScreenDesignerProjectItem_Public", resourceCulture);
            }
        }
        
        public static string ScreenDesignerProjectItem_SaveScreenAsProjectScreenTemplate {
            get {
                return ResourceManager.GetString("ScreenDesignerProjectItem_SaveScreenAsProjectScreenTemplate", resourceCulture);
            }
        }
        
        public static string ScreenGroupAddScreenToGroupTooltip {
            get {
                return ResourceManager.GetString("ScreenGroupAddScreenToGroupTooltip", resourceCulture);
            }
        }
        
        public static string ScreenGroupAlreadyExistsCaption {
            get {
                return ResourceManager.GetString("ScreenGroupAlreadyExistsCaption", resourceCulture);
            }
        }
        
        public static string ScreenGroupAlreadyExistsMessage {
            get {
                return ResourceManager.GetString("ScreenGroupAlreadyExistsMessage", resourceCulture);
            }
        }
        
        public static string ScreenGroupDeleteToolTip {
            get {
                return ResourceManager.GetString("ScreenGroupDeleteToolTip", resourceCulture);
            }
        }
        
        public static string ScreenGroupRenameTooltip {
            get {
                return ResourceManager.GetString("ScreenGroupRenameTooltip", resourceCulture);
            }
        }
        
        public static string UngroupedScreens {
            get {
                return ResourceManager.GetString("UngroupedScreens", resourceCulture);
            }
        }
    }
}
