namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The product's short name the registration key handler names its registry entry by. No resources of this
    ///   class are in the build (a lookup would throw), so the name no code shows stands as its own name.
    /// </summary>
    public partial class Texts {
        
        public static string ProductShortName {
            get {
                return "ProductShortName";
            }
        }
    }
}
