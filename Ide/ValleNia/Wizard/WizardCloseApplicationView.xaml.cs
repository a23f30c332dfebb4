/*
 * Code-behind for the close-application wizard control; the constructor only loads its markup.
 */
namespace ValleNia.Wizard
{
    using System.Windows.Controls;

    public partial class WizardCloseApplicationView : UserControl
    {
        public WizardCloseApplicationView()
        {
            this.InitializeComponent();
        }
    }
}
