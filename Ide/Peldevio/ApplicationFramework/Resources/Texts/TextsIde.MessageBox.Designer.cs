namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    public partial class TextsIde {
        
        public static string MessageBox_YesButton {
            get {
                return ResourceManager.GetString("MessageBox_YesButton", resourceCulture);
            }
        }
        
        public static string MessageBox_NoButton {
            get {
                return ResourceManager.GetString("MessageBox_NoButton", resourceCulture);
            }
        }
        
        public static string MessageBox_AbortButton {
            get {
                return ResourceManager.GetString("MessageBox_AbortButton", resourceCulture);
            }
        }
        
        public static string MessageBox_IgnoreButton {
            get {
                return ResourceManager.GetString("MessageBox_IgnoreButton", resourceCulture);
            }
        }
        
        public static string MessageBox_RetryButton {
            get {
                return ResourceManager.GetString("MessageBox_RetryButton", resourceCulture);
            }
        }
    }
}
