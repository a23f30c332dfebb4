/*
 * Code-behind for the obsolete-version wizard control; the constructor only loads its markup.
 */
namespace ValleNia.Wizard
{
    using System.Windows.Controls;

    public partial class WizardPeldevioObsoleteView : UserControl
    {
        public WizardPeldevioObsoleteView()
        {
            this.InitializeComponent();
        }
    }
}
