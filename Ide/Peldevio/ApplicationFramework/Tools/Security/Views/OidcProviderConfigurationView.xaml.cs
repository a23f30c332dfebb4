/*
 * Code-behind for a user control whose constructor only loads the layout declared in its XAML.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.Views
{
    using System.Windows.Controls;


    public partial class OidcProviderConfigurationView : UserControl
    {
        public OidcProviderConfigurationView()
        {
            this.InitializeComponent();
        }
    }
}
