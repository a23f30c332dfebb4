namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    public partial class TextsIde {
        
        public static string InvalidRecipeArrayAddress {
            get {
                return ResourceManager.GetString("InvalidRecipeArrayAddress", resourceCulture);
            }
        }
        
        public static string CancelRecipeImport {
            get {
                return ResourceManager.GetString("CancelRecipeImport", resourceCulture);
            }
        }
        
        public static string ChangeRecipeName {
            get {
                return ResourceManager.GetString("ChangeRecipeName", resourceCulture);
            }
        }
        
        public static string ChangeRuntimeRecipeTitle {
            get {
                return ResourceManager.GetString("ChangeRuntimeRecipeTitle", resourceCulture);
            }
        }
        
        public static string ConvertingRecipeFrom {
            get {
                return ResourceManager.GetString("ConvertingRecipeFrom", resourceCulture);
            }
        }
        
        public static string ConvertingRecipeFromFailed {
            get {
                return ResourceManager.GetString("ConvertingRecipeFromFailed", resourceCulture);
            }
        }
        
        public static string FieldIsNotEND {
            get {
                return ResourceManager.GetString("FieldIsNotEND", resourceCulture);
            }
        }
        
        public static string FieldIsNotValid {
            get {
                return ResourceManager.GetString("FieldIsNotValid", resourceCulture);
            }
        }
        
        public static string InvalidRecipeAddress {
            get {
                return ResourceManager.GetString("InvalidRecipeAddress", resourceCulture);
            }
        }
        
        public static string LogsImportRecipeConverterTextCreatingDataTagProblem {
            get {
                return ResourceManager.GetString("LogsImportRecipeConverterTextCreatingDataTagProblem", resourceCulture);
            }
        }
        
        public static string OverWriteRecipeName {
            get {
                return ResourceManager.GetString("OverWriteRecipeName", resourceCulture);
            }
        }
        
        public static string RecipeArrayValidationRequired {
            get {
                return ResourceManager.GetString("RecipeArrayValidationRequired", resourceCulture);
            }
        }
        
        public static string RecipeErrorBCDDatatype {
            get {
                return ResourceManager.GetString("RecipeErrorBCDDatatype", resourceCulture);
            }
        }
        
        public static string RecipeErrorFailAddRecipe {
            get {
                return ResourceManager.GetString("RecipeErrorFailAddRecipe", resourceCulture);
            }
        }
        
        public static string RecipeImportSkippedInvalidAddressOrDataType {
            get {
                return ResourceManager.GetString("RecipeImportSkippedInvalidAddressOrDataType", resourceCulture);
            }
        }
        
        public static string RecipeImportSkippedInvalidStucture {
            get {
                return ResourceManager.GetString("RecipeImportSkippedInvalidStucture", resourceCulture);
            }
        }
        
        public static string RecipeLegacyGeneralWarning {
            get {
                return ResourceManager.GetString("RecipeLegacyGeneralWarning", resourceCulture);
            }
        }
        
        public static string RecipeLegacyNoDataInFile {
            get {
                return ResourceManager.GetString("RecipeLegacyNoDataInFile", resourceCulture);
            }
        }
        
        public static string SkippedRecipeImport {
            get {
                return ResourceManager.GetString("SkippedRecipeImport", resourceCulture);
            }
        }
        
        public static string SkvFileNotFound {
            get {
                return ResourceManager.GetString("SkvFileNotFound", resourceCulture);
            }
        }
        
        public static string UnsupportedRecipeNameFound {
            get {
                return ResourceManager.GetString("UnsupportedRecipeNameFound", resourceCulture);
            }
        }
    }
    
    /// <summary>
    ///   Exception texts of the IDE, looked up in the IDE texts.
    /// </summary>
    public class TextsIdeException {
        
        public static string Tools_Recipe_ErrorUpdateRecipeConversionTagAddressesFail_SettingTagDataItemIdFailed {
            get {
                return TextsIde.ResourceManager.GetString("Tools_Recipe_ErrorUpdateRecipeConversionTagAddressesFail_SettingTagDataItemIdFailed", TextsIde.Culture);
            }
        }
    }
}
