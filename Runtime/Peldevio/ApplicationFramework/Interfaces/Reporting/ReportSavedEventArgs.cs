using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.Reporting
{
    /// <summary>
    /// Derives from the printed-report args, so handlers typed for ReportPrintedEventArgs also
    /// receive saved and failed reports.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ReportSavedEventArgs : ReportPrintedEventArgs
    {
        /// <summary>
        /// Construct a new EventArgs for a saved report
        /// </summary>
        /// <param name="reportName">name of report</param>
        /// <param name="generatedReportFileName">name of the file that was saved</param>
        public ReportSavedEventArgs(string reportName, string generatedReportFileName)
            : base(reportName)
        {
            GeneratedReportFileName = generatedReportFileName;
        }

        /// <summary>
        /// Gets name of saved file
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string GeneratedReportFileName { get; private set; }
    }
}
