namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The names the delay-input code generation and the registration key handler look up (in the same resources as the rest of the class).
    /// </summary>
    public partial class Texts {
        
        public static string DelayMouseInputMethodInitialize {
            get {
                return ResourceManager.GetString("DelayMouseInputMethodInitialize", resourceCulture);
            }
        }
        
        public static string DelayMouseInputPeriodMethodInitialize {
            get {
                return ResourceManager.GetString("DelayMouseInputPeriodMethodInitialize", resourceCulture);
            }
        }
    }
}
