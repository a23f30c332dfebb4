namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the IDE's recipe, alarm, data logger, database and other small tools name; looked up like the others.
    /// </summary>
    public partial class TextsIde {
        
        public static string DataLoggerLogOnChangeOfValue {
            get {
                return ResourceManager.GetString("DataLoggerLogOnChangeOfValue", resourceCulture);
            }
        }
        
        public static string DeleteAlarmGroup {
            get {
                return ResourceManager.GetString("DeleteAlarmGroup", resourceCulture);
            }
        }
        
        public static string DeleteItemQuery {
            get {
                return ResourceManager.GetString("DeleteItemQuery", resourceCulture);
            }
        }
        
        public static string DeletingHeader {
            get {
                return ResourceManager.GetString("DeletingHeader", resourceCulture);
            }
        }
        
        public static string ErrorParsingRecipe {
            get {
                return ResourceManager.GetString("ErrorParsingRecipe", resourceCulture);
            }
        }
        
        public static string ErrorParsingRecipeFieldValue {
            get {
                return ResourceManager.GetString("ErrorParsingRecipeFieldValue", resourceCulture);
            }
        }
        
        public static string ImportDialog_ConnectedFileRulesButtonText {
            get {
                return ResourceManager.GetString("ImportDialog_ConnectedFileRulesButtonText", resourceCulture);
            }
        }
        
        public static string LoadingRecipeRuntimeData {
            get {
                return ResourceManager.GetString("LoadingRecipeRuntimeData", resourceCulture);
            }
        }
        
        public static string NameOfDateTimeEditDesignTool {
            get {
                return ResourceManager.GetString("NameOfDateTimeEditDesignTool", resourceCulture);
            }
        }
        
        public static string RecipeCopiedFieldName {
            get {
                return ResourceManager.GetString("RecipeCopiedFieldName", resourceCulture);
            }
        }
        
        public static string RecipeItemsNotFound {
            get {
                return ResourceManager.GetString("RecipeItemsNotFound", resourceCulture);
            }
        }
        
        public static string RecipeNotFound {
            get {
                return ResourceManager.GetString("RecipeNotFound", resourceCulture);
            }
        }
        
        public static string RecipeRuntimeDataGeneralWarning {
            get {
                return ResourceManager.GetString("RecipeRuntimeDataGeneralWarning", resourceCulture);
            }
        }
        
        public static string RecipeValueInvalid {
            get {
                return ResourceManager.GetString("RecipeValueInvalid", resourceCulture);
            }
        }
        
        public static string ReservedName {
            get {
                return ResourceManager.GetString("ReservedName", resourceCulture);
            }
        }
        
        public static string ThereMustBeAtLeastOneAlarmGroup {
            get {
                return ResourceManager.GetString("ThereMustBeAtLeastOneAlarmGroup", resourceCulture);
            }
        }
        
        public static string DataLogger_NotUniqueMessage {
            get {
                return ResourceManager.GetString("DataLogger_NotUniqueMessage", resourceCulture);
            }
        }
        
        public static string ValidationErrorTooManyRecipeItems {
            get {
                return ResourceManager.GetString("ValidationErrorTooManyRecipeItems", resourceCulture);
            }
        }
        
        public static string FavoritesPropertiesFileLoadExceptionMessage {
            get {
                return ResourceManager.GetString("FavoritesPropertiesFileLoadExceptionMessage", resourceCulture);
            }
        }
        
        public static string FavoritesPropertiesFileSaveExceptionMessage {
            get {
                return ResourceManager.GetString("FavoritesPropertiesFileSaveExceptionMessage", resourceCulture);
            }
        }
        
        public static string DeletingMultipleItemsIsNotSupported {
            get {
                return ResourceManager.GetString("DeletingMultipleItemsIsNotSupported", resourceCulture);
            }
        }
        
        public static string DeletingSymbolName {
            get {
                return ResourceManager.GetString("DeletingSymbolName", resourceCulture);
            }
        }
    }
}
