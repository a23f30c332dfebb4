using System.Windows.Controls;

namespace TransferGUI.Views.Pages
{
    /// <summary>
    /// Interaction logic for DialogContainerView.xaml
    /// </summary>
    public partial class DialogContainerView : UserControl
    {
        public DialogContainerView()
        {
            // InitializeComponent loads the XAML; named elements are null before this runs.
            InitializeComponent();
        }
    }
}
