/*
 * Code-behind for a WPF control whose layout comes from its XAML, loaded by InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace TransferGUI.Views.Controls {
    /// <summary>
    /// Interaction logic for PanelTransferStatusView.xaml
    /// </summary>
    public partial class PanelTransferStatusView : UserControl {
        public PanelTransferStatusView() {
            this.InitializeComponent();
        }
    }
}
