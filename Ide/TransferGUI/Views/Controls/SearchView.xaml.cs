using System.Windows;
using System.Windows.Controls;

namespace TransferGUI.Views.Controls {
    /// <summary>
    /// Interaction logic for SearchView.xaml
    /// </summary>
    public partial class SearchView : UserControl {
        public SearchView() {
            // Builds the tree from SearchView.xaml, so this must run before any named element is
            // touched.
            this.InitializeComponent();
        }
    }
}
