using System.Windows.Controls;

namespace TransferGUI.Views.Pages
{
    /// <summary>
    /// Interaction logic for DownloadPageView.xaml
    /// </summary>
    internal partial class DownloadPageView : UserControl
    {
        public DownloadPageView()
        {
            // InitializeComponent loads the XAML; named elements are null before this runs.
            InitializeComponent();
        }
    }
}
