namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Lets the user pick a folder (for the remote OPC server, a computer on the network) starting
    /// at a given shell location.
    /// </summary>
    public class FolderBrowser
    {
        public enum FolderID
        {
            NetworkNeighborhood
        }

        public FolderID StartLocation { get; set; }

        public string DirectoryPath { get; private set; }

        public DialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { RootFolder = Environment.SpecialFolder.NetworkShortcuts, ShowNewFolderButton = false })
            {
                var result = dialog.ShowDialog();
                this.DirectoryPath = dialog.SelectedPath;
                return result;
            }
        }
    }
}
