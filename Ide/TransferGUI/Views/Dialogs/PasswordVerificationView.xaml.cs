/*
 * Code-behind for a dialog user control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace TransferGUI.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for PasswordVerificationDialogView.xaml
    /// </summary>
    public partial class PasswordVerificationDialogView : UserControl
    {
        public PasswordVerificationDialogView()
        {
            // Loads the compiled XAML markup.
            InitializeComponent();
        }
    }
}
