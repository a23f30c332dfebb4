using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Interface for the export manager ui.
    /// </summary>
    public interface IExportManagerUI
    {
        /// <summary>
        /// Shows the export dialog.
        /// </summary>
        /// <param name="exportObjects">The objects to export.</param>
        /// <param name="properties">The properties that will be exported.</param>
        /// <param name="exportOptions">The options of the export operation.</param>
        /// <param name="exportDialogOptions">Optional export dialog parameters</param>
        /// <returns>The User Interface's DialogResult</returns>
        DialogResult ShowExportDialog(ICollection exportObjects, string[] properties,
            IImportExportOptions exportOptions, IExportDialogOptions exportDialogOptions = null);

        /// <summary>
        /// Shows the export result.
        /// </summary>
        /// <param name="numberofExportedItems">The number of the exported items.</param>
        /// <param name="errorLog">Error messages if any.</param>
        void ShowExportResult(int numberofExportedItems, LogItem[] errorLog);

        /// <summary>
        /// Export modules offered by the dialog; SelectedExportModule is expected to be one of
        /// these once the user has chosen one in the dialog.
        /// </summary>
        List<IExportModule> ExportModules { get; set; }
        IExportModule SelectedExportModule { get; }
    }
}
