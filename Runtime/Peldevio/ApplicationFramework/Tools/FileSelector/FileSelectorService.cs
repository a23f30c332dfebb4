/*
 * Shows a modal file-picking form for the given folder and filters, then returns the chosen file's
 * full path, or an empty string when the dialog is not confirmed with OK.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.StorageSelector;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.FileSelector
{
    public class FileSelectorService : IFileSelectorService
    {
        public string SelectFile(string appDataPath, string fileFilters)
        {
            using FileSelectorForm form = new(appDataPath);
            form.BringToFront();
            form.CenterOnScreen();
            form.FileFilters = fileFilters;

            if (form.ShowDialog() == DialogResult.OK)
            {
                return form.SelectedFilePath;
            }

            return string.Empty;
        }
    }
}
