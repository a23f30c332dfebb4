using System.Windows.Controls;

namespace ValleNia.Wizard
{
    /// <summary>
    /// Interaction logic for SecurityInfoView.xaml
    /// </summary>
    public partial class SecurityInfoView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML, which holds only an empty Grid.
        /// </summary>
        public SecurityInfoView()
        {
            InitializeComponent();
        }
    }
}
