/*
 * Code-behind for a WPF control whose layout is defined in XAML and loaded by InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace TransferGUI.Views.Controls {
    /// <summary>
    /// Interaction logic for StrippedDownAdvancedOptionsView.xaml
    /// </summary>
    public partial class StrippedDownAdvancedOptionsView : UserControl {
        public StrippedDownAdvancedOptionsView() {
            this.InitializeComponent();
        }
    }
}
