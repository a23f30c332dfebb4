/*
 * View model for the obsolete-version wizard page; it adds nothing to WizardViewModel.
 */
namespace ValleNia.Wizard
{
    public class WizardPeldevioObsoleteViewModel : WizardViewModel
    {
        public WizardPeldevioObsoleteViewModel()
        {
        }
    }
}
