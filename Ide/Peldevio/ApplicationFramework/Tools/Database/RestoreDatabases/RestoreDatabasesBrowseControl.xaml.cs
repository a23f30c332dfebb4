/*
 * Code-behind that only loads the XAML layout of the restore-databases browse control.
 */
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Database.RestoreDatabases
{
    public partial class RestoreDatabasesBrowseControl : UserControl
    {
        public RestoreDatabasesBrowseControl()
        {
            InitializeComponent();
        }
    }
}
