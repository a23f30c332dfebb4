namespace Peldevio.ApplicationFramework.Common.Printer.Document.TextTranslations
{
    /// <summary>
    /// Fixed texts the runtime puts into the names of the files it writes.
    /// </summary>
    public static class FirmwareTextConstants
    {
        /// <summary>
        /// Separates the parts of a screenshot's file name.
        /// </summary>
        public const string SCREENSHOT_FILE_NAME_SPACER = "_";
    }
}
