namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The password strength names the Security files look up that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string PasswordStrength_None {
            get {
                return ResourceManager.GetString("PasswordStrength_None", resourceCulture);
            }
        }
        
        public static string PasswordStrength_VeryWeak {
            get {
                return ResourceManager.GetString("PasswordStrength_VeryWeak", resourceCulture);
            }
        }
        
        public static string PasswordStrength_Weak {
            get {
                return ResourceManager.GetString("PasswordStrength_Weak", resourceCulture);
            }
        }
        
        public static string PasswordStrength_Medium {
            get {
                return ResourceManager.GetString("PasswordStrength_Medium", resourceCulture);
            }
        }
        
        public static string PasswordStrength_Strong {
            get {
                return ResourceManager.GetString("PasswordStrength_Strong", resourceCulture);
            }
        }
        
        public static string PasswordStrength_VeryStrong {
            get {
                return ResourceManager.GetString("PasswordStrength_VeryStrong", resourceCulture);
            }
        }
    }
}
