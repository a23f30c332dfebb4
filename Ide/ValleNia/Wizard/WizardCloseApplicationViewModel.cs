/*
 * View model for the close-application wizard page; it adds nothing to WizardViewModel.
 */
namespace ValleNia.Wizard
{
    public class WizardCloseApplicationViewModel : WizardViewModel
    {
        #region Constructors

        public WizardCloseApplicationViewModel()
        {
        }

        #endregion

    }
}
