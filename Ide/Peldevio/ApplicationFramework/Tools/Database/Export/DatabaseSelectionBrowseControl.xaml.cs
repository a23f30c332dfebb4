/*
 * Code-behind that only loads the XAML layout of a database-selection browse control.
 */
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Database.Export
{
    public partial class DatabaseSelectionBrowseControl : UserControl
    {
        public DatabaseSelectionBrowseControl()
        {
            InitializeComponent();
        }
    }
}
