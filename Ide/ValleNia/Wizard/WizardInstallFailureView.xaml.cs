/*
 * Code-behind for the installation-failed control; the constructor only loads its markup.
 */
namespace ValleNia.Wizard
{
    using System.Windows.Controls;

    public partial class WizardInstallFailureView : UserControl
    {
        public WizardInstallFailureView()
        {
            this.InitializeComponent();
        }
    }
}
