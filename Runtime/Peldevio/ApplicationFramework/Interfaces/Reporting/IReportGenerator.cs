namespace Peldevio.ApplicationFramework.Interfaces.Reporting
{
    /// <summary>
    /// Fills the template of a report.
    /// </summary>
    public interface IReportGenerator
    {
        /// <summary>
        /// Fills the template and saves the result in the output folder.
        /// </summary>
        ReportGenerationOutcome GenerateAndSave(IReport templateReport, string outputFolderPath);

        /// <summary>
        /// Fills the template and returns the filled workbook.
        /// </summary>
        object Generate(IReport templateReport);
    }
}
