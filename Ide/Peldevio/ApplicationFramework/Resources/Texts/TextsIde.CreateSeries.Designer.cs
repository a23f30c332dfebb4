namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the create-series service names; looked up like the other TextsIde files.
    /// </summary>
    public partial class TextsIde {
        
        public static string CreateSeriesOfObjects_ProgressBar {
            get {
                return ResourceManager.GetString("CreateSeriesOfObjects_ProgressBar", resourceCulture);
            }
        }
    }
}
