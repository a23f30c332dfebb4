/*
 * Code-behind for the install properties control; the constructor only loads its markup.
 */
namespace ValleNia.Wizard
{
    using System.Windows.Controls;

    public partial class WizardInstallPropertiesView : UserControl
    {
        public WizardInstallPropertiesView()
        {
            this.InitializeComponent();
        }
    }
}
