/*
 * Code-behind for the WPF view; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class StructuredTypesControl : UserControl
    {
        public StructuredTypesControl()
        {
            this.InitializeComponent();
        }
    }
}
