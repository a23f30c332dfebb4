namespace Peldevio.ApplicationFramework.Interfaces.Reporting
{
    /// <summary>
    /// Where a report's template is and where the generated report goes.
    /// </summary>
    public interface IReportTemplatePathDetails
    {
        string TemplateFilename { get; set; }

        string TemplateFilePath { get; set; }

        string DestinationFolderPath { get; set; }

        ulong TemplateFileSize { get; }

        /// <summary>
        /// Creates the file name of a generated report: the template's name with a time stamp.
        /// </summary>
        string CreateTimeStampedFileName();
    }
}
