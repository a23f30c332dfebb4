/*
 * Shows a folder picker that is created on first use and reused afterwards. The chosen path is
 * copied into the caller's helper only when the user confirms with OK.
 */
using System;
using System.Windows.Forms;

namespace ValleNia.Services
{
    public class FolderBrowserDialogService : IFolderBrowserDialogService
    {
        private readonly Lazy<FolderBrowserDialog> m_LazyDialog;

        public FolderBrowserDialogService()
        {
            m_LazyDialog = new Lazy<FolderBrowserDialog>(() => new FolderBrowserDialog());
        }

        public DialogResult ShowDialog(FolderBrowserHelper folderBrowserHelper)
        {
            var result = m_LazyDialog.Value.ShowDialog();
            // Cancel or a null helper leaves the helper untouched; the dialog result is returned
            // either way.
            if (result == DialogResult.OK)
                // copy the dialog value
                if (folderBrowserHelper != null)
                    folderBrowserHelper.SelectedPath = m_LazyDialog.Value.SelectedPath;
            return result;
        }
    }
}
