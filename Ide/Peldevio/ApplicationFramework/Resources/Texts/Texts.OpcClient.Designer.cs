namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the OPC client's type converters look up (in the same resources as the rest of the class).
    /// </summary>
    public partial class Texts {
        
        public static string ConverterDestinationTypeIsNull {
            get {
                return ResourceManager.GetString("ConverterDestinationTypeIsNull", resourceCulture);
            }
        }
    }
}
