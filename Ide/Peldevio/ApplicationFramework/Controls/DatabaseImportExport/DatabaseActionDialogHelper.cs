using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Controls.DatabaseImportExport
{
    /// <summary>
    /// Shared steps of the database action editors and dialogs.
    /// </summary>
    public class DatabaseActionDialogHelper
    {
        /// <summary>
        /// Groups the storage items of the combo box by their folder and sorts them by name.
        /// </summary>
        public void SetupGroupStyleAndSort(ImageTextComboBox comboBox)
        {
            var view = CollectionViewSource.GetDefaultView(comboBox.ItemsSource);
            if (view == null)
            {
                return;
            }

            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(new PropertyGroupDescription("FolderName"));
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            if (comboBox.GroupStyle.Count == 0)
            {
                comboBox.GroupStyle.Add(GroupStyle.Default);
            }
        }

        /// <summary>
        /// The settings are valid when both a database and a file (or group) name are given.
        /// </summary>
        public bool AreDialogSettingsValid(string databaseName, string fileName)
        {
            return !string.IsNullOrEmpty(databaseName) && !string.IsNullOrEmpty(fileName);
        }
    }
}
