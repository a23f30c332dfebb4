/*
 * Backs a dialog where the user picks an Excel template path, either by typing it into
 * ExcelFilePath or through an open-file dialog started by BrowseCommand. Every change to the path
 * calls FirePropertyChanged for both the path and IsValidPath, so the validity flag is re-read
 * along with the path. IsValidPath checks only that a non-empty path is rooted and that its parent
 * directory exists. The file itself need not exist.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.ViewModels;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Report
{
    /// <summary>
    /// View model for the <see cref="ReportDialog"/>.
    /// </summary>
    internal sealed class ReportDialogViewModel : LocalViewModel
    {
        private string excelFilePath;
        private ICommand browseCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportDialogViewModel"/> class.
        /// </summary>
        public ReportDialogViewModel()
        {
            // Starts empty rather than null, so the browse dialog opens with no preselected name
            // and IsValidPath reports false.
            this.excelFilePath = string.Empty;
        }

        /// <summary>
        /// Command to browse for an Excel file.
        /// </summary>
        public ICommand BrowseCommand
        {
            get 
            {
                // The command is created on first read and the same instance is returned
                // afterwards.
                if (this.browseCommand == null)
                {
                    this.browseCommand = new LocalDelegateCommand(this, this.Browse);
                }

                return this.browseCommand;
            }
        }

        /// <summary>
        /// Invokes a file dialog to select an Excel file.
        /// </summary>
        private void Browse()
        {
            string extensionFilter = this.GetExcelExtensionsFilterFromTemplate();
            var fileDialog = new OpenFileDialog
            {
                AddExtension = true,
                DefaultExt = ".xlsx",
                CheckPathExists = true,
                FileName = this.ExcelFilePath,
                Filter = extensionFilter,
                Title = TextsIde.SelectExcelTemplate
            };

            // ShowDialog returns a nullable bool, with false reported when the user cancels.
            var validFileIsSelected = fileDialog.ShowDialog();

            // Leaves the current path unchanged when the dialog reported false. Otherwise the
            // chosen file name replaces it.
            if (!validFileIsSelected == true)
            {
                return;
            }

            this.ExcelFilePath = fileDialog.FileName;
        }

        private string GetExcelExtensionsFilterFromTemplate()
        {
            return FileDialogFilters.ExcelFilesOnlyXLSX.Value;
        }

        /// <summary>
        /// Gets a value indicating whether the excel file path is rooted and its directory exists.
        /// </summary>
        public bool IsValidPath
        {
            get
            {
                if (string.IsNullOrEmpty(this.ExcelFilePath))
                {
                    return false;
                }

                try
                {
                    // On .NET Framework, invalid path characters can make IsPathRooted throw
                    // ArgumentException, and the catch below treats that as an invalid path.
                    if (!System.IO.Path.IsPathRooted(this.ExcelFilePath))
                    {
                        return false;
                    }
                }
                catch (ArgumentException)
                {
                    return false;
                }

                // For example, "C:\Reports\a.xlsx" counts as valid when C:\Reports exists, even if
                // a.xlsx does not.
                return System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(this.ExcelFilePath));
            }
        }

        /// <summary>
        /// Path to excel file
        /// </summary>
        public string ExcelFilePath
        { 
            get
            {
                return this.excelFilePath;
            }

            set
            {
                // Setting an equal value returns early, so no notifications fire for a redundant
                // set.
                if (this.excelFilePath == value)
                {
                    return;
                }

                this.excelFilePath = value;
                this.FirePropertyChanged(() => this.ExcelFilePath);
                // IsValidPath has no backing field and is derived from the path, so it is notified
                // together with it.
                this.FirePropertyChanged(() => this.IsValidPath);
            }
        }
    }
}
