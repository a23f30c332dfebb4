// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog: a folder picker or file open dialog on the Windows Forms dialogs.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    public class CommonOpenFileDialog
    {
        public string Title { get; set; }
        public bool IsFolderPicker { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultDirectory { get; set; }
        public bool AddToMostRecentlyUsedList { get; set; }
        public bool AllowNonFileSystemItems { get; set; }
        public bool EnsureFileExists { get; set; }
        public bool EnsurePathExists { get; set; }
        public bool EnsureReadOnly { get; set; }
        public bool EnsureValidNames { get; set; }
        public bool Multiselect { get; set; }
        public bool ShowPlacesList { get; set; }

        /// <summary>The folder or file the user chose.</summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            var directory = Environment.ExpandEnvironmentVariables(InitialDirectory ?? DefaultDirectory ?? string.Empty);
            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog { Description = Title, SelectedPath = directory })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return CommonFileDialogResult.Cancel;
                    FileName = dialog.SelectedPath;
                }
            }
            else
            {
                using (var dialog = new OpenFileDialog
                {
                    Title = Title, InitialDirectory = directory, CheckFileExists = EnsureFileExists, CheckPathExists = EnsurePathExists,
                    ReadOnlyChecked = EnsureReadOnly, ValidateNames = EnsureValidNames, Multiselect = Multiselect, AddExtension = false
                })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return CommonFileDialogResult.Cancel;
                    FileName = dialog.FileName;
                }
            }
            return CommonFileDialogResult.Ok;
        }
    }
}
