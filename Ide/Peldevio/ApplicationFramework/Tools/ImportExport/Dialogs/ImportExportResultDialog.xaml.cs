using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.ImportExport.Dialogs
{
    /// <summary>
    /// Interaction logic for ImportExportResultDialog.xaml
    /// </summary>
    public partial class ImportExportResultDialog
    {
        public ImportExportResultDialog(ImportExportResultDialogViewModel importExportResultDialogViewModel)
        {
            InitializeComponent();
            // The handler is attached before DataContext is set and the owner is chosen, so focus
            // is requested once the window is actually shown.
            Loaded += ImportExportResultDialog_Loaded;
            DataContext = importExportResultDialogViewModel;
            this.MakeMainWindowOwner();
        }

        /// <summary>
        /// When the result dialog is loaded, then focus it
        /// </summary>
        private void ImportExportResultDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Brings the result dialog to the foreground, since it may open behind the main window
            // after a long import or export.
            Activate();
        }
    }
}
