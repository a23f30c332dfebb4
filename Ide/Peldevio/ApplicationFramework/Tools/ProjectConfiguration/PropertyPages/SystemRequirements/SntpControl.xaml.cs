/*
 * Code-behind for the SntpControl view; the constructor only loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// Interaction logic for SntpControl.xaml
    /// </summary>
    public partial class SntpControl : UserControl
    {
        public SntpControl()
        {
            InitializeComponent();
        }
    }
}
