/*
 * Contract for showing a folder picker and returning the chosen path.
 */
using System.Windows.Forms;

namespace ValleNia.Services
{
    public interface IFolderBrowserDialogService
    {
        DialogResult ShowDialog(FolderBrowserHelper folderBrowserHelper);
    }
}
