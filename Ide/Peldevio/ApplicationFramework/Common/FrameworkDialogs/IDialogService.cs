using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common.FrameworkDialogs
{
    /// <summary>
    /// Shows message boxes, yes/no questions and the open and save file dialogs.
    /// </summary>
    public interface IDialogService
    {
        DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
                                    MessageBoxDefaultButton defaultButton);

        bool ShowQuestion(string question, string caption);

        bool? ShowOpenFileDialog(OpenFileDialogSettings settings);

        bool? ShowSaveFileDialog(SaveFileDialogSettings settings);
    }
}
