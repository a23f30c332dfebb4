using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Dialogs
{
    /// <summary>
    /// The IDE's file open dialog: the symbol service sets its filter and multiselect, shows it and
    /// reads the chosen files. It hands these to the Windows Forms open file dialog.
    /// </summary>
    public class OpenFileDialogEx
    {
        private readonly OpenFileDialog dialog = new OpenFileDialog();

        public string Filter
        {
            get { return dialog.Filter; }
            set { dialog.Filter = value; }
        }

        public bool Multiselect
        {
            get { return dialog.Multiselect; }
            set { dialog.Multiselect = value; }
        }

        public string[] FileNames
        {
            get { return dialog.FileNames; }
        }

        public virtual DialogResult ShowDialog()
        {
            return dialog.ShowDialog();
        }
    }
}
