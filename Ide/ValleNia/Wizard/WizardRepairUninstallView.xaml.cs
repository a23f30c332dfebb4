/*
 * Code-behind for the repair-or-uninstall wizard control; the constructor only loads its markup.
 */
namespace ValleNia.Wizard
{
    using System.Windows.Controls;

    public partial class WizardRepairUninstallView : UserControl
    {
        public WizardRepairUninstallView()
        {
            this.InitializeComponent();
        }
    }
}
