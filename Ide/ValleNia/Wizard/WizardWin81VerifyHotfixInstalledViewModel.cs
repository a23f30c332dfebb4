/*
 * Checks whether a given hotfix is installed by running the WMIC query, and reports the outcome
 * through the bindable WizardInfo text.
 */
using System.Text;
using System.Threading.Tasks;
using ValleNia.Deployment;
using ValleNia.Localization;

namespace ValleNia.Wizard
{
    public class WizardWin81VerifyHotfixInstalledViewModel : WizardViewModel
    {
        private string m_WizardInfo;

        public WizardWin81VerifyHotfixInstalledViewModel()
        {
            WizardInfo = ApplicationTexts.Win81HotfixStartupMessage;
        }

        public Task<bool> VerifyHotfixIsInstalledAsync(string hotfixId)
        {
            // The task is returned unstarted; the caller must Start it, or awaiting it never
            // completes.
            var verifyTask = new Task<bool>(() => VerifyHotfixInstalled(hotfixId));
            return verifyTask;
        }

        private bool VerifyHotfixInstalled(string hotfixId)
        {
            bool result = false;
            var runtime = new WmicProcessRuntime();
            Task<bool> querytask = runtime.QueryHotfixIdInstalledAsync(hotfixId);

            // On success the confirmation is appended to the startup message on a new line;
            // otherwise the whole text is replaced with the failure message.
            Task continuation = querytask.ContinueWith(isHotfixInstalledResult =>
            {
                if (isHotfixInstalledResult.Result)
                {
                    WizardInfo = new StringBuilder(WizardInfo).AppendLine().AppendLine(ApplicationTexts.Win81HotfixInstalledOK).ToString();
                    result = true;
                }
                else
                {
                    WizardInfo = ApplicationTexts.Win81HotfixInstalledNotOK;
                }
            });

            // Blocking here lets the check return a plain bool; a failed query surfaces as an
            // AggregateException from Wait.
            continuation.Wait();

            return result;
        }

        public string WizardInfo
        {
            get
            {
                return m_WizardInfo;
            }
            set
            {
                m_WizardInfo = value;
                OnPropertyChanged("WizardInfo");
            }
        }
    }
}
