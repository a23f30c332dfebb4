/*
 * Code-behind for a dialog user control; its constructor just loads the XAML layout and adds no
 * logic.
 */
using System.Windows.Controls;

namespace TransferGUI.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for TargetTypeValidationDialogView.xaml
    /// </summary>
    public partial class TargetTypeValidationDialogView : UserControl
    {
        public TargetTypeValidationDialogView()
        {
            InitializeComponent();
        }
    }
}
