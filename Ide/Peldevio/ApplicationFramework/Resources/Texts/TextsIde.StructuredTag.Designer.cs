namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the IDE's structured tag services name; looked up like the others.
    /// </summary>
    public partial class TextsIde {
        
        public static string TypesToDeleteErrorOnSynchronization {
            get {
                return ResourceManager.GetString("TypesToDeleteErrorOnSynchronization", resourceCulture);
            }
        }
    }
}
