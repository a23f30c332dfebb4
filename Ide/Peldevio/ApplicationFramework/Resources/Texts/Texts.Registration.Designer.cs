namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The product's short name the registration key handler looks up (in the same resources as the rest of the class).
    /// </summary>
    public partial class Texts {
        
        public static string ProductShortName {
            get {
                return ResourceManager.GetString("ProductShortName", resourceCulture);
            }
        }
    }
}
