/*
 * Code-behind for the install progress control; the constructor only loads its markup.
 */
namespace ValleNia.Wizard
{
    using System.Windows.Controls;

    public partial class WizardInstallExecuteView : UserControl
    {
        public WizardInstallExecuteView()
        {
            this.InitializeComponent();
        }
    }
}
