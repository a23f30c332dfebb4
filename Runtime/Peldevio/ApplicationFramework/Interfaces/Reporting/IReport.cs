using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.Reporting
{
    /// <summary>
    /// A report of the project: an Excel template that is filled with tag and database values and saved
    /// in the report format chosen for it.
    /// </summary>
    public interface IReport : IComponent, IProtectableItem
    {
        /// <summary>
        /// Gets or sets the file name of the template.
        /// </summary>
        string FileName { get; set; }

        string Name { get; set; }

        ReportFormats ReportFormat { get; set; }

        /// <summary>
        /// Generates the report and saves it in the given folder.
        /// </summary>
        void Save(string destinationPath);

        /// <summary>
        /// Generates the report and saves it in the given well-known folder.
        /// </summary>
        void Save(FileDirectory fileDirectory);

        event EventHandler<ReportPrintedEventArgs> ReportPrinted;

        event EventHandler<ReportSavedEventArgs> ReportSaved;

        event EventHandler<ReportGenerationFailedEventArgs> ReportGenerationFailed;
    }
}
