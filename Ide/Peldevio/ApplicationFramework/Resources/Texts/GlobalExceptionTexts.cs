namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   Exception texts shared by the IDE's type converters; looked up by name in the IDE's texts.
    /// </summary>
    public class GlobalExceptionTexts {
        
        public static string DestinationTypeCanNotBeNull {
            get {
                return TextsIde.ResourceManager.GetString("DestinationTypeCanNotBeNull");
            }
        }
    }
}
