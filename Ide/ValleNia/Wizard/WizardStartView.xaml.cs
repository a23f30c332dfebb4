using System.Diagnostics.CodeAnalysis;

namespace ValleNia.Wizard
{
    /// <summary>
    /// Interaction logic for WizardStartView.xaml
    /// </summary>
    public partial class WizardStartView
    {
        /// <summary>
        /// Loads the start screen defined in XAML; nothing else happens here.
        /// </summary>
        public WizardStartView()
        {            
            InitializeComponent();
        }
    }
}
