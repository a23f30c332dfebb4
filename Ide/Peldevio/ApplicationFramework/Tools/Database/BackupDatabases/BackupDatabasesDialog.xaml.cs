using Peldevio.ApplicationFramework.Common.HarrisStyleDialog;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.Views;

namespace Peldevio.ApplicationFramework.Tools.Database.BackupDatabases
{
    public partial class BackupDatabasesDialog : HarrisWindow
    {
        /// <summary>
        /// The databases and the target of BackupDatabasesViewModel, and its confirm and left buttons, which
        /// close the dialog.
        /// </summary>
        public BackupDatabasesDialog()
        {
            InitializeComponent();
            m_Panel.Children.Add(DialogButtons.Create(this));
        }
    }
}
