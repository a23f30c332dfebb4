namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// FitToParent is the default value.
    /// </summary>
    public enum PicturePosition
    {
        FitToParent,

        /// <summary>
        /// The image keeps its size.
        /// </summary>
        None,

        /// <summary>
        /// The image keeps its size, at the top of the page.
        /// </summary>
        Top = None
    }
}
