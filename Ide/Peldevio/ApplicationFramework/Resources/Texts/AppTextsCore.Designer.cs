namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   Texts of the application core the screen serializer looks up by name; held in the TextsIde resources like theirs.
    /// </summary>
    public static class AppTextsCore {
        
        public static string ErrorSceenXaml {
            get {
                return TextsIde.ResourceManager.GetString("ErrorSceenXaml", TextsIde.Culture);
            }
        }
    }
}
