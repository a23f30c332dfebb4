/*
 * Code-behind for a WPF user control that only loads its XAML layout when constructed.
 */
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Database.BackupDatabases
{
    public partial class BackupDatabasesBrowseControl : UserControl
    {
        public BackupDatabasesBrowseControl()
        {
            this.InitializeComponent();
        }
    }
}
