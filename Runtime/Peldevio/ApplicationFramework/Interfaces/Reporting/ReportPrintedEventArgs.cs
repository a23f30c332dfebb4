using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.Reporting
{
    /// <summary>
    /// Report printed event
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ReportPrintedEventArgs : EventArgs
    {
        /// <summary>
        /// Construct a new EventArgs for a printed report
        /// </summary>
        /// <param name="reportName">name of report</param>
        public ReportPrintedEventArgs(string reportName)
        {
            // Saved and failed report args pass the report name up through this constructor; the
            // value is stored unchecked and cannot change afterwards.
            ReportName = reportName;
        }

        /// <summary>
        /// Name of report
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ReportName { get; private set; }

    }
}
