/*
 * Drives the IDE side of an import. It chooses an import module either through a modal dialog or
 * silently, then sets that module's file name, separator, row settings and property-to-column
 * mapping, and shows a result dialog afterwards. The interactive path works on a clone of the
 * options and copies the clone back only when the user confirms with a module chosen, so
 * cancelling leaves the caller's options untouched. Each import call resets or replaces
 * SelectedImportModule, which the interface exposes afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Tools.ImportExport.Dialogs;
using WinFormsDialogResult = System.Windows.Forms.DialogResult;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
	public class ImportManagerView : ImportExportManagerView, IImportManagerUI
	{
		#region Data members

		/// <summary>
		/// This list is handed to the dialog as the choice of modules, and SilentImport always
		/// takes its first entry.
		/// </summary>
		protected List<IImportModule> ImportModules { get; set; } = new List<IImportModule>();

		#endregion

		#region Private properties

		private IImportModule SelectedImportModule { get; set; }

		#endregion

		#region IImportManagerUI

		List<IImportModule> IImportManagerUI.ImportModules { get { return ImportModules; } set { ImportModules = value; } }

		IImportModule IImportManagerUI.SelectedImportModule { get { return SelectedImportModule; } }

		#endregion

		#region Methods

		protected WinFormsDialogResult ShowImportDialog(string[] properties, IImportViewProvider importViewProvider, IImportExportOptions importOptions)
		{
			ErrorInfoList.Clear();
			// The dialog edits this copy, and the copy is written back into importOptions only on
			// confirmation.
			var backupImportExportOptions = importOptions.Clone();
			var importDialog = new ImportDialog(properties, importViewProvider, backupImportExportOptions);
			importDialog.MakeMainWindowOwner();
			if (importViewProvider.Title != null)
			{
				importDialog.Title = importViewProvider.Title;
			}
			importDialog.ImportModules = ImportModules;
			bool? dialogResult = importDialog.ShowDialog();

			// Cleared before the result is checked, so a cancelled or empty selection never leaves
			// a module from an earlier call.
			SelectedImportModule = null;

			if (dialogResult == true)
			{
				SelectedImportModule = importDialog.SelectedImportExportModule;
				if (SelectedImportModule != null)
				{
					SelectedImportModule.FileName = importDialog.Filename;
					SelectedImportModule.ImportStartRow = importDialog.ImportStartRow;
					importViewProvider.ImportedData = importDialog.ImportedPreviewData;
					importViewProvider.ParametersToImport = importDialog.ParametersToImport;

					ObjectExtensions.CopyPropertiesFrom(importOptions, backupImportExportOptions);
					SelectedImportModule.PropertyMapping = importDialog.PropertyMapping;
					SelectedImportModule.Separator = importDialog.Separator;
					SelectedImportModule.ImportNumberOfRows = importDialog.ImportNumberOfRows;
					return WinFormsDialogResult.OK;
				}
			}

			return WinFormsDialogResult.Cancel;

		}

		protected WinFormsDialogResult SilentImport(string[] properties, string importFileName)
		{
			ErrorInfoList.Clear();
			// Indexing an empty list throws here; the null check below only catches a null first
			// entry.
			SelectedImportModule = ImportModules[0];
			if (SelectedImportModule == null)
			{
				return WinFormsDialogResult.Cancel;
			}
			SelectedImportModule.FileName = importFileName;

			var header = SelectedImportModule.GetFileHeader(importFileName);
			// A separator already set on the module is kept; only a missing one is detected from
			// the file.
			if (SelectedImportModule.Separator == null)
			{
				SelectedImportModule.Separator = SelectedImportModule.GetFileSeparator(importFileName);
			}
			string[] headerFields;
			// Without a header line, columns are taken to follow the order of properties. For
			// example, with a header "Name;Value" and separator ";" the fields become
			// ["Name","Value"], so matching properties map to columns 0 and 1.
			if (!string.IsNullOrEmpty(header))
			{
				headerFields = header.Split(SelectedImportModule.Separator.ToCharArray());
			}
			else
			{
				headerFields = properties;
			}

			for (var i = 0; i < headerFields.Length; i++)
			{
				var prop = SelectedImportModule.TryGetApplicationProperty(properties, headerFields[i]);
				// Fields matching no property are skipped, but i still advances, so every mapped
				// index stays the field's position in the file.
				if (prop != null)
				{
					SelectedImportModule.PropertyMapping.Add(prop, i);
				}
			}

			return WinFormsDialogResult.OK;
		}

		/// <summary>
		/// Each log line becomes a warning item, and the success count is shown only when
		/// showResultedItems is true.
		/// </summary>
		private void ShowImportResultDialog(string informationDescription, string[] importLogResult, bool showResultedItems = false, string numberOfSuccessfulItems = "")
		{
			var importExportResultDialogViewModel = new ImportExportResultDialogViewModel()
			{
				DialogTitle = TextsIde.ImportResult,
				InformationDescription = informationDescription,
				LogResults = importLogResult.Select(x => new LogItem(x, LogLevel.Warning)).ToArray()
			};
			if (showResultedItems)
			{
				importExportResultDialogViewModel.NumberOfSuccessfulItems = numberOfSuccessfulItems;
			}
			importExportResultDialogViewModel.ResultText = TextsIde.ImportedItems;
			var importExportResultControl = new Dialogs.ImportExportResultDialog(importExportResultDialogViewModel);
			importExportResultControl.ShowDialog();
		}

		WinFormsDialogResult IImportManagerUI.ShowImportDialog(string[] properties, IImportViewProvider importViewProvider, IImportExportOptions importOptions)
		{
			return ShowImportDialog(properties, importViewProvider, importOptions);
		}

		WinFormsDialogResult IImportManagerUI.SilentImport(string[] properties, string importFileName)
		{
			return SilentImport(properties, importFileName);
		}
		void IImportManagerUI.ShowImportResult(long numberOfSuccessfulItems, long numberOfSkippedItems, string[] importLogResult)
		{
			// The log decides the wording: an empty log reads as plain success, while any entry
			// adds a hint to view the log.
			var itemsChangedDescription = TextsIde.ImportItemsChanged + " " + TextsIde.ViewLogForMoreInfo;
			var informationDescription = TextsIde.ImportWasCompleted + " " +
				(importLogResult.Length > 0 ? itemsChangedDescription : TextsIde.ImportSuccess);
			// The format has only {0}, so the text is the success count alone; 12 successes and 3
			// skipped give "12".
			ShowImportResultDialog(informationDescription, importLogResult, true, string.Format("{0}", numberOfSuccessfulItems, numberOfSkippedItems));
		}

		void IImportManagerUI.ShowImportAbortedInfo(string[] importLogResult)
		{
			var informationDescription = TextsIde.ImportWasAborted + " " +
				TextsIde.ViewLogForMoreInfo;
			ShowImportResultDialog(informationDescription, importLogResult);
		}
		#endregion

	}
}
