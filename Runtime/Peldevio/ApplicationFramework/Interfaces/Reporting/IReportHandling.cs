using System;

namespace Peldevio.ApplicationFramework.Interfaces.Reporting
{
    /// <summary>
    /// Generates and saves reports in the background and tells how it went.
    /// </summary>
    public interface IReportHandling
    {
        ITask Save(IReport report, string destinationPath);

        event EventHandler<ReportPrintedEventArgs> ReportPrinted;

        event EventHandler<ReportSavedEventArgs> ReportSaved;

        event EventHandler<ReportGenerationFailedEventArgs> ReportGenerationFailed;
    }
}
