/*
 * Code-behind for a user control whose constructor only loads the layout declared in its XAML.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.Views
{
    using System.Windows.Controls;


    public partial class DomainGroupsMappingView : UserControl
    {
        public DomainGroupsMappingView()
        {
            this.InitializeComponent();
        }
    }
}
