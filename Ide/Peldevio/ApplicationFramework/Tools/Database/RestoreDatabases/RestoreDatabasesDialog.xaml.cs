using System.Windows.Controls;
using Peldevio.ApplicationFramework.Common.HarrisStyleDialog;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.Views;

namespace Peldevio.ApplicationFramework.Tools.Database.RestoreDatabases
{
    /// <summary>
    /// Interaction logic for RestoreDatabasesDialog.xaml
    /// </summary>
    public partial class RestoreDatabasesDialog : HarrisWindow
    {
        /// <summary>
        /// Shows one check box for the main database and one for the non-volatile database, bound
        /// to RestoreDatabasesViewModel, and its confirm and left buttons, which close the dialog.
        /// </summary>
        public RestoreDatabasesDialog()
        {
            InitializeComponent();
            ((Panel)Content).Children.Add(DialogButtons.Create(this));
        }
    }
}
