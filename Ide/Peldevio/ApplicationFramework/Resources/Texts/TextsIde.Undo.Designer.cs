namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the designer delete undo unit names that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string DeleteDesignerUndoText {
            get {
                return ResourceManager.GetString("DeleteDesignerUndoText", resourceCulture);
            }
        }
        
        public static string DeleteDesignerRedoText {
            get {
                return ResourceManager.GetString("DeleteDesignerRedoText", resourceCulture);
            }
        }
    }
}
