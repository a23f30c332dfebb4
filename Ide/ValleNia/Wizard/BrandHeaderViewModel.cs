/*
 * Header view model that reads WixBundleName and WixBundleVersion from the engine's string
 * variables once, at construction. It falls back to fixed texts when the application is null or
 * the variable is undefined, and raises change notifications whenever either value is set.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ValleNia.Wizard
{
    public class BrandHeaderViewModel : NotifyPropertyChangedBase
    {
        string m_BundleName;
        string m_BundleVersion;

        public BrandHeaderViewModel(BootstrapperApplication bootstrapperApplication)
        {
            this.BundleName = bootstrapperApplication != null && bootstrapperApplication.Engine.StringVariables.Contains("WixBundleName")
                ? bootstrapperApplication.Engine.StringVariables["WixBundleName"]
                : "Failed to get bundle name";
            this.BundleVersion = bootstrapperApplication != null && bootstrapperApplication.Engine.StringVariables.Contains("WixBundleVersion")
               ? bootstrapperApplication.Engine.StringVariables["WixBundleVersion"]
               : "Unknown version";
        }

        public string BundleName
        {
            get { return m_BundleName; }
            // Each setter raises PropertyChanged even when the new value equals the old one.
            set
            {
                m_BundleName = value;
                OnPropertyChanged("BundleName");
            }
        }

        public string BundleVersion
        {
            get { return m_BundleVersion; }
            set
            {
                m_BundleVersion = value;
                OnPropertyChanged("BundleVersion");
            }
        }
    }
}
