/*
 * Holds the message shown on the installation-failed page. UpdateErrorInfo picks the
 * user-cancelled text when the static InstallationCancelledByUser flag is set. Otherwise it uses
 * the engine's message, or a localized prefix plus the numeric code when that message is null or
 * empty.
 */
namespace ValleNia.Wizard
{
    using System.Collections.Generic;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using ValleNia.Localization;

    public class WizardInstallFailureViewModel : WizardViewModel
    {
        public WizardInstallFailureViewModel(BootstrapperApplication ba, IEnumerable<WizardCommandViewModel> commands = null)
            : base(ba, commands)
        {
        }

        public void UpdateErrorInfo(int errorCode, string errorMessage)
        {
            if (InstallationCancelledByUser)
            {
                ErrorMessage = ApplicationTexts.InstallCancelledByUser;
            }
            else if (string.IsNullOrEmpty(errorMessage))
            {
                // For example, code 5 with no message gives the localized prefix, a space and 5.
                ErrorMessage = string.Format("{0} {1}", ApplicationTexts.SetupFailedErrorCode, errorCode);
            }
            else
            {
                ErrorMessage = errorMessage;
            }
        }

        private string m_ErrorMessage;

        public string ErrorMessage
        {
            get
            {
                return m_ErrorMessage;
            }
            set
            {
                m_ErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public static bool InstallationCancelledByUser { get; set; }
    }
}
