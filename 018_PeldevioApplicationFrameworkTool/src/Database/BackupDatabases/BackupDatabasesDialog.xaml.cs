using Peldevio.ApplicationFramework.Common.HarrisStyleDialog;

namespace Peldevio.ApplicationFramework.Tools.Database.BackupDatabases
{
    public partial class BackupDatabasesDialog : HarrisWindow
    {
        /// <summary>
        /// Dialog with an empty layout; it declares no bindings of its own.
        /// </summary>
        public BackupDatabasesDialog()
        {
            InitializeComponent();
        }
    }
}
