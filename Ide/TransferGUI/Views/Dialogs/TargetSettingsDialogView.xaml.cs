/*
 * Code-behind for a dialog user control whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace TransferGUI.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for TargetSettingsDialogView.xaml
    /// </summary>
    public partial class TargetSettingsDialogView : UserControl
    {
        public TargetSettingsDialogView()
        {
            InitializeComponent();
        }
    }
}
