/*
 * Presents the import rules dialog and keeps no state of its own: each public property reads and
 * writes the ImportRulesDialogWindowViewModel fetched through GetViewModel. The settings
 * constructor chains to the private one, so the window's components are initialized and its owner
 * is set before four values from IImportSettings are copied into the view model. Callers read the
 * edited values back through the same getters.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public partial class ImportRulesDialogWindow : DialogWindow
    {
        private ImportRulesDialogWindow()
        {
            InitializeComponent();
            this.MakeMainWindowOwner();
        }

        public ImportRulesDialogWindow(IImportSettings importSettings)
            : this()
        {
            this.ImportRules = importSettings.AutomaticImportRules;
            this.DeleteUnused = importSettings.DeleteUnused;
            this.UseVerificationDialog = importSettings.UseVerificationDialog;
            this.CompareAddresses = importSettings.CompareAddresses;
        }

        public string ImportRules
        {
            get { return ViewModel.ImportRules; }
            private set { ViewModel.ImportRules = value; }
        }

        public bool DeleteUnused
        {
            get { return ViewModel.DeleteUnused; }
            private set { ViewModel.DeleteUnused = value; }
        }

        public bool UseVerificationDialog
        {
            // The dialog's UseVerificationDialog maps onto the view model's
            // ShowVerificationDialog, so renaming either side must keep this pairing.
            get { return ViewModel.ShowVerificationDialog; }
            private set { ViewModel.ShowVerificationDialog = value; }
        }

        public bool CompareAddresses
        {
            get { return ViewModel.CompareAddresses; }
            private set { ViewModel.CompareAddresses = value; }
        }

        private ImportRulesDialogWindowViewModel ViewModel
        {
            get { return GetViewModel<ImportRulesDialogWindowViewModel>(); }
        }
    }
}
