/*
 * Code-behind for the hotfix verification view; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using ValleNia.Localization;

namespace ValleNia.Wizard
{
    /// <summary>
    /// Interaction logic for WizardWin81VerifyHotfixInstalledView.xaml
    /// </summary>
    public partial class WizardWin81VerifyHotfixInstalledView
    {
        public WizardWin81VerifyHotfixInstalledView()
        {
            InitializeComponent();
        }
    }
}
