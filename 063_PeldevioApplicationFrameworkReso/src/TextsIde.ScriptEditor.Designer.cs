namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the IDE's script editor (018 Script) names that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string ScriptHelpFileName {
            get {
                return ResourceManager.GetString("ScriptHelpFileName", resourceCulture);
            }
        }
    }
}
