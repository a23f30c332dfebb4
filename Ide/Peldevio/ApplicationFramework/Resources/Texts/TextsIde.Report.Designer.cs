namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the report dialog names that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string SelectExcelTemplate {
            get {
                return ResourceManager.GetString("SelectExcelTemplate", resourceCulture);
            }
        }
    }
}
