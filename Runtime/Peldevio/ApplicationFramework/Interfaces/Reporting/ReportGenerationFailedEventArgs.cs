using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.Reporting
{
    /// <summary>
    /// Report generation failed event
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ReportGenerationFailedEventArgs : ReportPrintedEventArgs
    {
        /// <summary>
        /// Construct a new EventArgs for failed report generation
        /// </summary>
        /// <param name="action">indicates if it is a print or an save as action</param>
        /// <param name="reportName">name of report</param>
        /// <param name="generatedReportFileName">resulting file name</param>
        /// <param name="message">error message</param>
        /// <param name="exception">exception</param>
        public ReportGenerationFailedEventArgs(GenerateReportAction action, string reportName, string generatedReportFileName, string message, Exception exception)
            : base(reportName)
        {
            // ReportName is set by the base constructor; the other values are stored as passed,
            // with no null checks, so Message and Exception may be null.
            GeneratedReportFileName = generatedReportFileName;
            // Action tells handlers whether the failed run was a print or a save-as; all setters
            // are private, so these values are fixed once constructed.
            Action = action;
            Message = message;
            Exception = exception;
        }

        /// <summary>
        /// Gets name of saved file
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string GeneratedReportFileName { get; private set; }

        /// <summary>
        /// Error message
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Message { get; private set; }

        /// <summary>
        /// The action of the report generation
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GenerateReportAction Action { get; private set; }

        /// <summary>
        /// Gets the exception
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Exception Exception { get; private set; }
    }
}
