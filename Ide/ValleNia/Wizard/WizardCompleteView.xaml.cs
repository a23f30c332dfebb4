/*
 * Code-behind for the setup-complete wizard control; the constructor only loads its markup.
 */
namespace ValleNia.Wizard
{
    using System.Windows.Controls;

    public partial class WizardCompleteView : UserControl
    {
        public WizardCompleteView()
        {
            this.InitializeComponent();
        }
    }
}
