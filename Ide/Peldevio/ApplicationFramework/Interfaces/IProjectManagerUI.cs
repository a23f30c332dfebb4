/*
 * Dialogs and prompts the project manager uses to get input from the user. Each Show method
 * returns a WinForms DialogResult, a bool or project settings. The chosen paths come back either
 * through out and ref parameters or through the filename properties.
 */
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IProjectManagerUI
    {
        void ShowUserThisProjectItemNotAllowed(string name);

        string ImportFilename { get; }
        string[] ImportFilenames { get; }
        string SaveAsFilename { get; }
        string ExportProjectFolderPath { get; }
        string OpenFilename { get; }
        IProjectTreeItem ProjectRootTreeItem { get; set; }

        IProjectSettings ShowNewProjectWizardInfoDialog(bool import);
        DialogResult ShowSaveProjectQuestion();
        DialogResult ShowSaveAsDialog(string filename, string directoryPath);
        DialogResult ShowExportProjectDialog(string directoryPath);
        DialogResult ShowImportFileDialog(bool onlyNonScreenFiles);
        /// <summary>
        /// The destination folder and the decryption password are ref parameters. They go in
        /// holding the caller's values and come back holding whatever the dialog leaves in them.
        /// </summary>
        bool ShowExpandCompressedProjectDialog(string compressedProjectFilePath, ref string destinationFolderPath, ref string decryptionPassword, string errorMessage);
        bool ShowBackupProjectDialog(string defaultFilePath, out string backupProjectFilePath, out string encryptionPassword);
        void ResetExportFilename();
        DialogResult ShowGetNewNameDialog(string oldName, string nameSuggestion, out string newName);
        DialogResult ShowGetInvalidNameDialog(string oldName, string nameSuggestion, string errorMessage, out string newName);
        DialogResult ShowOpenProjectDialog();
        DialogResult ShowReloadProjectQuestion();
        void ShowUserMultipleProjectItemsNotAllowed();
    }
}
