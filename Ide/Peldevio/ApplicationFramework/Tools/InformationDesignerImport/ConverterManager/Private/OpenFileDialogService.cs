/*
 * Shows a Windows Forms open-file dialog with the given folder, title and multi-select flag, then
 * returns its FileName after the dialog is disposed.
 */
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
    class OpenFileDialogService : IOpenFileDialogService
    {
        string IOpenFileDialogService.ShowDialog(string initialDirValue, bool multiSelect, string title)
        {
            string selectedFile;
            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.InitialDirectory = initialDirValue;
                openFileDialog.Title = title;
                openFileDialog.Multiselect = multiSelect;

                // The dialog result is not checked. With multi-select on, FileName holds only the
                // first selected file.
                openFileDialog.ShowDialog();
                selectedFile = openFileDialog.FileName;
            }

            return selectedFile;
        }
    }
}
