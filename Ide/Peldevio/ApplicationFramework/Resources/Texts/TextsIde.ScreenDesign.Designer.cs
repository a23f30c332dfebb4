namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The name the screen designer view looks up that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string CopyPropertiesUndoText {
            get {
                return ResourceManager.GetString("CopyPropertiesUndoText", resourceCulture);
            }
        }
    }
}
