namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the pre-2.20 design-time database conversion and the chart action editor name; looked up like the other TextsIde files.
    /// </summary>
    public partial class TextsIde {
        
        public static string ConvertingRecipe {
            get {
                return ResourceManager.GetString("ConvertingRecipe", resourceCulture);
            }
        }
        
        public static string RecipeDataConvertedFormat {
            get {
                return ResourceManager.GetString("RecipeDataConvertedFormat", resourceCulture);
            }
        }
        
        public static string WasRenamedToFormat {
            get {
                return ResourceManager.GetString("WasRenamedToFormat", resourceCulture);
            }
        }
        
        public static string RecipeDataConverted {
            get {
                return ResourceManager.GetString("RecipeDataConverted", resourceCulture);
            }
        }
        
        public static string FailedToRenameFormat {
            get {
                return ResourceManager.GetString("FailedToRenameFormat", resourceCulture);
            }
        }
        
        public static string DatabaseNeedsToBeRenamed {
            get {
                return ResourceManager.GetString("DatabaseNeedsToBeRenamed", resourceCulture);
            }
        }
        
        public static string SelectChartText {
            get {
                return ResourceManager.GetString("SelectChartText", resourceCulture);
            }
        }
        
        public static string DatabaseExportSelectDatabaseUnselectedText {
            get {
                return ResourceManager.GetString("DatabaseExportSelectDatabaseUnselectedText", resourceCulture);
            }
        }
    }
}
