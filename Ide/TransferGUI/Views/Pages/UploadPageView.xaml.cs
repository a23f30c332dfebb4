using System.Windows.Controls;

namespace TransferGUI.Views.Pages
{
    /// <summary>
    /// Interaction logic for UploadPageView.xaml
    /// </summary>
    internal partial class UploadPageView : UserControl
    {
        public UploadPageView()
        {
            // InitializeComponent loads the XAML; named elements are null before this runs.
            InitializeComponent();
        }
    }
}
