/*
 * Shows the export dialog and the result summary. ShowExportDialog rejects an empty collection
 * with a warning and lets the user edit a clone of the options. On OK with a usable module, it
 * writes the file name, chosen columns and separator into that module and copies the edited
 * options back. The caller then reads SelectedExportModule to run the export. ShowExportResult
 * fills a view model from the exported count and the log and shows it modally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ImportExport.Dialogs;
using TextsCF = Peldevio.ApplicationFramework.Resources.Texts.TextsIde;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
	public class ExportManagerView : ImportExportManagerView, IExportManagerUI
	{
		/// <summary>
		/// Set by the caller before ShowExportDialog and passed to the dialog as the list of
		/// modules to choose from.
		/// </summary>
		protected List<IExportModule> ExportModules { get; set; } = new List<IExportModule>();

		IExportModule selectedExportModule;
		private IExportModule SelectedExportModule
		{
			get => selectedExportModule;
			set => selectedExportModule = value;
		}

		#region IExportManagerUI

		List<IExportModule> IExportManagerUI.ExportModules { get => ExportModules; set => ExportModules = value; }

		IExportModule IExportManagerUI.SelectedExportModule => SelectedExportModule;

		DialogResult IExportManagerUI.ShowExportDialog(ICollection exportObjects, string[] properties, IImportExportOptions exportOptions, IExportDialogOptions exportDialogOptions)
		{
			// A null dialog options argument is replaced with defaults, so HideColumnSelection and
			// TopMost can be read without null checks.
			return ShowExportDialog(exportObjects, properties, exportDialogOptions ?? new ExportDialogOptions(), exportOptions);
		}

		[System.Diagnostics.DebuggerStepThrough]
		void IExportManagerUI.ShowExportResult(int numberofExportedItems, LogItem[] errorLog)
		{
			ShowExportResult(numberofExportedItems, errorLog); 
		}

		#endregion

		#region Protected Methods

		protected DialogResult ShowExportDialog(ICollection exportObjects, string[] properties, IExportDialogOptions exportDialogOptions, IImportExportOptions exportOptions)
		{
			IImportExportOptions myImportExportOptions;
			ErrorInfoList.Clear();

			// An empty collection ends here with a warning and Cancel, so no dialog opens and no
			// module is selected.
			if (exportObjects.Count <= 0)
			{
				((IMessageBoxServiceCF)ServiceContainerCF.GetService<IMessageBoxServiceIde>()).Show(TextsCF.NoItemsToExport, TextsCF.NoItemsSelected, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
				return DialogResult.Cancel;
			}

			// The dialog edits this clone. The caller's options change only at CopyPropertiesFrom
			// below, so cancelling leaves them as they were. exportOptions must be non-null here.
			myImportExportOptions = exportOptions.Clone();

			// Reset Export Module
			SelectedExportModule = null;

			var exportDialog = new ExportDialog(properties, myImportExportOptions, exportDialogOptions.HideColumnSelection)
			{
				TopMost = exportDialogOptions.TopMost,
				ExportModules = ExportModules
			};

			if (exportDialog.ShowDialog() == DialogResult.OK)
			{
				if (SelectedExportModule == null)
				{
					// The as-cast gives null when the chosen module is not an IExportModule, and
					// that case falls through to Cancel.
					SelectedExportModule = exportDialog.SelectedImportExportModule as IExportModule;
				}

				if (SelectedExportModule != null)
				{
					(SelectedExportModule as Peldevio.ApplicationFramework.Interfaces.IImportExportModule).FileName = exportDialog.Filename;
					(SelectedExportModule as Peldevio.ApplicationFramework.Interfaces.IImportExportModule).Properties = exportDialog.Columns.ToArray();

					// Options are copied back only after a usable module is known, so confirming
					// the dialog without one leaves the caller's options unchanged.
					exportOptions.CopyPropertiesFrom(myImportExportOptions);
					(SelectedExportModule as Peldevio.ApplicationFramework.Interfaces.IImportExportModule).Separator = exportDialog.Separator;

					return DialogResult.OK;
				}
			}
			return DialogResult.Cancel;
		}

		protected void ShowExportResult(int numberofExportedItems, LogItem[] errorLog)
		{
			ImportExportResultDialog importResultDlg;

			var dlg = new ImportExportResultDialogViewModel();
			dlg.DialogTitle = TextsIde.ExportResult;
			dlg.NumberOfSuccessfulItems = numberofExportedItems.ToString();
			dlg.ResultText = TextsIde.ExportedItems;

			// Any entry in errorLog, whatever its level, selects the text saying some items were
			// not exported. For example, one Information entry out of 12 exported items gives this
			// message.
			if (errorLog.Length != 0)
			{
				dlg.InformationDescription = TextsIde.ExportWasCompleted + "\n" +
											TextsIde.SomeItemsWereNotExported + "\n" +
											TextsIde.ViewLogForMoreInfo;
			}
			else
			{
				dlg.InformationDescription = TextsIde.ExportWasCompleted + "\n" + TextsIde.AllItemsWereSuccessfullyExported;
			}
			dlg.LogResults = errorLog;

			// The view model is passed to the dialog, which is shown modally, and its dialog
			// result is not used.
			importResultDlg = new ImportExportResultDialog(dlg);
			importResultDlg.ShowDialog();
		}
		#endregion
	}
}
