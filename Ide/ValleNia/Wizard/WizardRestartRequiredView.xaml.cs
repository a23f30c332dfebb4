/*
 * Code-behind for the restart-required view; the constructor only loads the markup through
 * InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using ValleNia.Localization;

namespace ValleNia.Wizard
{
    /// <summary>
    /// Interaction logic for WizardRestartRequiredView.xaml
    /// </summary>
    public partial class WizardRestartRequiredView
    {
        public WizardRestartRequiredView()
        {
            InitializeComponent();
        }
    }
}
