using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.MessageInfo
{
    /// <summary>
    /// Interaction logic for VersionInfoBox.xaml
    /// </summary>
    public partial class VersionInfoBox : Window
    {
        public VersionInfoBox()
        {
            // Builds the window from its XAML; the OK button exists only after this call.
            InitializeComponent();
        }
    }
}
