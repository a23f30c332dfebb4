/*
 * Code-behind for a merge dialog whose data context is the merge view model passed in; once loaded
 * it puts focus on the new-name box and, if that box already holds text, selects all of it so
 * typing replaces it.
 */
namespace Peldevio.ApplicationFramework.Tools.ImportExport.Dialogs
{
    using System;
    using System.Windows;

    public partial class ImportExportMergeDialog
    {
        public ImportExportMergeDialog()
        {
            InitializeComponent();
            Loaded += OnDialogLoaded;
            this.MakeMainWindowOwner();
        }

        public ImportExportMergeDialog(ImportExportMergeViewModel mergeViewModel)
            : this()
        {
            DataContext = mergeViewModel;
        }

        private void OnDialogLoaded(object sender, RoutedEventArgs e)
        {
            m_NewNameTextBox.Focus();

            // With an empty box there is nothing to select, so the handler stops after focusing.
            if (String.IsNullOrEmpty(m_NewNameTextBox.Text))
            {
                return;
            }

            m_NewNameTextBox.SelectAll();
        }
    }
}
