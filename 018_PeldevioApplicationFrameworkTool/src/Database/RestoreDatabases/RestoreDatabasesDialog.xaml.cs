using Peldevio.ApplicationFramework.Common.HarrisStyleDialog;

namespace Peldevio.ApplicationFramework.Tools.Database.RestoreDatabases
{
    /// <summary>
    /// Interaction logic for RestoreDatabasesDialog.xaml
    /// </summary>
    public partial class RestoreDatabasesDialog : HarrisWindow
    {
        /// <summary>
        /// Shows one check box for the main database and one for the non-volatile database, bound
        /// to RestoreDatabasesViewModel.
        /// </summary>
        public RestoreDatabasesDialog()
        {
            InitializeComponent();
        }
    }
}
