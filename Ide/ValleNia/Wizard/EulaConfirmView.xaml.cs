/*
 * Code-behind for the EULA confirmation control; the constructor only loads its markup.
 */
namespace ValleNia.Wizard
{
    using System.Windows.Controls;

    public partial class EulaConfirmView : UserControl
    {
        public EulaConfirmView()
        {
            this.InitializeComponent();
        }
    }
}
