// Stand-in for the WPF Toolkit's DataGrid (Microsoft.Windows.Controls): WPF's own DataGrid and its text column, under the toolkit's XAML namespace.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/wpf/2008/toolkit", "Microsoft.Windows.Controls")]

namespace Microsoft.Windows.Controls
{
    public class DataGrid : System.Windows.Controls.DataGrid
    {
        static DataGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGrid), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.DataGrid)));
        }
    }

    public class DataGridTextColumn : System.Windows.Controls.DataGridTextColumn
    {
    }
}
