namespace Peldevio.ApplicationFramework.Common.FilePath
{
    /// <summary>
    /// File name parts of the runtime's report files.
    /// </summary>
    public static class ApplicationPaths
    {
        /// <summary>
        /// Extension of a Word report's file as the generator writes it, before it is converted.
        /// </summary>
        public const string ReportingIntermediaryTemplateFileExtension = ".xml";

        /// <summary>
        /// Extension of a Word report's file.
        /// </summary>
        public const string ReportingTemplateFileExtension = ".docx";
    }
}
