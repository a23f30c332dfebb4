namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The registration service's licence text; looked up like the others.
    /// </summary>
    public partial class TextsIde {
        
        public static string RegistrationService_ProperlyLicensed {
            get {
                return ResourceManager.GetString("RegistrationService_ProperlyLicensed", resourceCulture);
            }
        }
    }
}
