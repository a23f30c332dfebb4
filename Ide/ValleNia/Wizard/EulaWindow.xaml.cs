/*
 * Code-behind for the license text window; the constructor only loads its markup.
 */
namespace ValleNia.Wizard
{
    using System.Windows;

    public partial class EulaWindow : Window
    {
        public EulaWindow()
        {
            this.InitializeComponent();
        }
    }
}
