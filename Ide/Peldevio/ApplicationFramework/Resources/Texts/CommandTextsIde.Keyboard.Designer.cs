namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The command text the BraroTix keyboard ribbon group names that the other CommandTextsIde files do not hold; looked up like their own.
    /// </summary>
    public partial class CommandTextsIde {
        
        public static string KeyboardGroupTitle {
            get {
                return ResourceManager.GetString("KeyboardGroupTitle", resourceCulture);
            }
        }
    }
}
