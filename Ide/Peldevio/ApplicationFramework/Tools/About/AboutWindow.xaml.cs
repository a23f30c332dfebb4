using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.About
{
    /// <summary>
    /// The About box; its texts, links and the feature configuration come from AboutViewModel.
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }
    }
}
