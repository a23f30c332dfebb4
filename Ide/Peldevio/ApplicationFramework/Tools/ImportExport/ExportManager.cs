/*
 * Runs an export from start to finish. It hands its module list (a text and an Excel module,
 * registered at construction) to a new view and shows the export dialog. If the user confirms, it
 * runs the chosen module on the objects, gathers that module's errors and can then show a summary.
 * Both interface Export overloads lead into the protected Export. Exceptions thrown by the dialog
 * or the module become an error message box instead of propagating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
	public class ExportManager : ImportExportManager, IExportManagerService, IExportService
	{
		/// <summary>
		/// Each view created in Export is given this same list instance, so modules added through
		/// ExportModules show up in later dialogs.
		/// </summary>
		private readonly List<IExportModule> exportModules;

		public ExportManager()
		{
			exportModules = new List<IExportModule>();

			exportModules.Add(new TextExportModule());
			exportModules.Add(new ExcelExportModule());
		}

		protected List<IExportModule> ExportModules => exportModules;

		#region IExportManagerService

		List<IExportModule> IExportManagerService.ExportModules => ExportModules;

		#endregion
		
		#region IExportService

		/// <summary>
		/// Wraps the bool flag in new dialog options and delegates. No other dialog option is set
		/// here, so TopMost and HideColumnSelection keep the ExportDialogOptions defaults.
		/// </summary>
		void IExportService.Export(ICollection exportObjects, string[] propertiesToExport, IImportExportOptions exportOptions, bool showResults)
		{
			var exportDialogOptions = new ExportDialogOptions
			{
				ShowResults = !showResults
			};

			Export(exportObjects, propertiesToExport, exportDialogOptions, exportOptions);
		}

		void IExportService.Export(ICollection exportObjects, string[] propertiesToExport, IExportDialogOptions exportDialogOptions, IImportExportOptions exportOptions)
		{
			Export(exportObjects, propertiesToExport, exportDialogOptions, exportOptions);
		}

		#endregion

		#region Private Methods
		private object GetObjectFromEnumerator(ICollection iCollection)
		{
			foreach (var collectionItem in iCollection)
			{
				return collectionItem;
			}
			return null;
		}

		/// <summary>
		/// Export the collection.
		/// </summary>
		/// <param name="exportObjects">Objects to export</param>
		/// <param name="propertiesToExport">Properties to export</param>
		/// <param name="exportOptions">Export options</param>
		protected void Export(ICollection exportObjects, string[] propertiesToExport, IExportDialogOptions exportDialogOptions, IImportExportOptions exportOptions)
        {
            bool result = true;
			IExportModule exportModule = null;

            // Cleared before the dialog opens, so the result summary at the end reflects only this
            // run.
            Log.Clear();

            if (exportDialogOptions == null)
            {
                exportDialogOptions = new ExportDialogOptions();
            }

            // A fresh view per call, so the module selected in an earlier export does not carry
            // over.
            IExportManagerUI exportView = new ExportManagerView();

            exportView.ExportModules = ExportModules;

            try
            {
				if (exportView.ShowExportDialog(exportObjects, propertiesToExport, exportOptions, exportDialogOptions) == System.Windows.Forms.DialogResult.OK)
				{ 
					if (exportModule == null)
					{
						exportModule = exportView.SelectedExportModule;
					}

					if (exportModule != null)
					{
						// A false result suppresses the summary below, but the module's errors are
						// still collected.
						result = exportModule.Export(exportObjects);
						AddErrors(exportModule);
					}

					if (result && exportDialogOptions.ShowResults)
					{
						// Each Log entry becomes an Information-level LogItem. The exported count
						// passed to the view is the full collection Count, whatever the log
						// contains.
						exportView.ShowExportResult(exportObjects.Count, Log.Select(x => new LogItem(x, LogLevel.Information)).ToArray());
					}
				}
            }
            catch (Exception ex)
            {
                ((IMessageBoxServiceCF)ServiceContainerCF.GetService<IMessageBoxServiceIde>()).Show(string.Format(TextsIde.ExportFailedToSaveFile, ex.Message), TextsIde.ErrorExportingFile, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
            }
        }
		#endregion
	}
}
