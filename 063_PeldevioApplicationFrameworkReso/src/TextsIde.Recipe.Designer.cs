namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    public partial class TextsIde {
        
        public static string InvalidRecipeArrayAddress {
            get {
                return ResourceManager.GetString("InvalidRecipeArrayAddress", resourceCulture);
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
