using System.Diagnostics.CodeAnalysis;

namespace ValleNia.Wizard
{
    /// <summary>
    /// Interaction logic for WizardUninstallExecuteView.xaml
    /// </summary>
    public partial class WizardUninstallExecuteView
    {
        /// <summary>
        /// Loads the uninstall progress screen defined in XAML; nothing else happens here.
        /// </summary>
        public WizardUninstallExecuteView()
        {
            InitializeComponent();
        }
    }
}
