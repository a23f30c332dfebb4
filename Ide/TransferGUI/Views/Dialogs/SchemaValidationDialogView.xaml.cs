/*
 * Code-behind for a dialog user control with no logic beyond loading its XAML markup.
 */
using System.Windows.Controls;

namespace TransferGUI.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for SchemaValidationDialogView.xaml
    /// </summary>
    public partial class SchemaValidationDialogView : UserControl
    {
        public SchemaValidationDialogView()
        {
            InitializeComponent();
        }
    }
}
