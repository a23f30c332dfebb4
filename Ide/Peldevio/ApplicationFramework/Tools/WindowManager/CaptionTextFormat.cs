namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    /// <summary>
    /// Enumeration of different caption styles.
    /// </summary>
    public enum CaptionTextFormat
    {
        /// <summary>
        /// Indicates that the caption text only contains the product name.
        /// </summary>
        ProductName,

        /// <summary>
        /// Indicates that the caption text contains the product name and build version.
        /// </summary>
        ProductName_Build,

        /// <summary>
        /// Indicates that the caption text contains the project name, product name and build version.
        /// </summary>
        ProjectName_ProductName_Build,

        // The names the window manager and the caption helper use for these.
        Default = ProductName,
        Short = ProductName,
        Long = ProductName_Build,
        Full = ProjectName_ProductName_Build,
        LongWithPath = ProjectName_ProductName_Build
    }
}
