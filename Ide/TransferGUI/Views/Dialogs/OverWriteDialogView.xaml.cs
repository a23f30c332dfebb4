using System.Windows.Controls;

namespace TransferGUI.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for OverwriteDialogView.xaml
    /// </summary>
    public partial class OverwriteDialogView : UserControl
    {
        public OverwriteDialogView()
        {
            // InitializeComponent loads the XAML and must run before the dialog's elements are
            // used.
            InitializeComponent();
        }
    }
}
