using System.Collections.Generic;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Interfaces;
using IImportModule = Peldevio.ApplicationFramework.Interfaces.IImportModule;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Interface for the import manager  ui.
    /// </summary>
    public interface IImportManagerUI
    {
        /// <summary>
        /// Shows the import dialog.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="importViewProvider">Provides access to ui providers and viewers.</param>
        /// <param name="importOptions">The options of the import operation.</param>
        /// <returns>The User Interface's DialogResult</returns>
        DialogResult ShowImportDialog(string[] properties, IImportViewProvider importViewProvider,
                                             IImportExportOptions importOptions);

        /// <summary>
        /// When silent import is needed, it is checked that the importing file is one of the supported import types.
        /// This function sets the import module that is considered as supporting the given format and performs an import.
        /// It does not show user interface.
        /// </summary>
        /// <param name="properties">Importable object properties.</param>
        /// <param name="importFileName">Filename of the importing file.</param>
        /// <returns>The User Interface's DialogResult</returns>
        DialogResult SilentImport(string[] properties, string importFileName);

        /// <summary>
        /// Shows the import result.
        /// </summary>
        /// <param name="numberOfImportedItems">The number of the imported items.</param>
        /// <param name="numberOfSelectedItems">The number of the selected items.</param>
        /// <param name="errorLog">The error log.</param>
        void ShowImportResult(long numberOfImportedItems, long numberOfSelectedItems, string[] errorLog);

        /// <summary>
        /// Shows import abort user interface.
        /// </summary>
        /// <param name="errorLog">The error log.</param>
        void ShowImportAbortedInfo(string[] errorLog);

        /// <summary>
        /// Gets or sets the import modules.
        /// </summary>
        List<IImportModule> ImportModules { get; set; }

        /// <summary>
        /// Gets the selected import module.
        /// </summary>
        IImportModule SelectedImportModule { get; }
    }
}
