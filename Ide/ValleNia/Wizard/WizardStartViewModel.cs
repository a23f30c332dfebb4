/*
 * Supplies the first wizard page's texts. The bundle name comes from the main view model and the
 * action name is lowered once at construction; the two are combined into the install sentence
 * shown to the user.
 */
using System;
using System.Globalization;
using System.Security.Principal;
using ValleNia.Localization;

namespace ValleNia.Wizard
{
    public class WizardStartViewModel : WizardViewModel
    {
        private NotifyPropertyChangedBase m_LicensePanel;
        private NotifyPropertyChangedBase m_SecurityInfo;

        private string m_BundleName;
        private readonly string m_ActionDisplayName;

        public WizardStartViewModel(MainWindowBaseViewModel mainViewModel, string actionDisplayName)
        {
            if (mainViewModel == null) throw new ArgumentNullException("mainViewModel");
            if (actionDisplayName == null) throw new ArgumentException("actionDisplayName");

            // BundleName is read once here, so later changes on the main view model do not reach
            // this page.
            BundleName = mainViewModel.BundleName;
            // Lowercasing with the fixed en-US culture keeps the result independent of the user's
            // culture settings.
            m_ActionDisplayName = actionDisplayName.ToLower(CultureInfo.GetCultureInfo("en-US"));
        }

        public NotifyPropertyChangedBase LicensePanel
        {
            get { return m_LicensePanel; }
            set
            {
                m_LicensePanel = value;
                OnPropertyChanged("LicensePanel");
            }
        }

        public NotifyPropertyChangedBase SecurityInfo
        {
            get { return m_SecurityInfo; }
            set
            {
                m_SecurityInfo = value;
                OnPropertyChanged("SecurityInfo");
            }
        }

        public string InstallApplicationText
        {
            get
            {
                // A bundle named B gives the formatted ThisWillInstall text, a space, B, a space,
                // then the prerequisite text. These computed texts raise no change notifications
                // of their own.
                return ThisWillInstall + " " + BundleName + " " + ApplicationTexts.StartViewPrereq;
            }
        }

        public string ThisWillInstall
        {
            get
            {
                return String.Format(ApplicationTexts.StartViewThisWillInstall, m_ActionDisplayName);
            }
        }

        public string BundleName
        {
            get { return m_BundleName; }
            private set
            {
                m_BundleName = value;
                OnPropertyChanged("BundleName");
            }
        }
    }
}
