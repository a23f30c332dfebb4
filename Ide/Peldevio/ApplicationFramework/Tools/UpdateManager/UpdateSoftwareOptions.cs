/*
 * Holds two update-related user settings, both true by default, with Description attributes that
 * give each one a readable caption. Setting the certificate flag also copies its value into the
 * application-wide PeldevioApplication.IsCertificateVerificationEnabled, while the other flag is
 * only stored here. ToString returns a localized text instead of the type name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.UpdateManager
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class UpdateSoftwareOptions
    {
        /// <summary>
        /// Evaluates to "EnableCertificateVerification" and follows the property if it is renamed.
        /// </summary>
        public const string CertificateVerificationPropertyName = nameof(EnableCertificateVerification);

        public UpdateSoftwareOptions()
        {
            m_showUpdateInfoOnStartup = true;
            // Assigns the field, not the property, so construction leaves the application-wide
            // flag untouched.
            m_enableCertificateVerification = true;
        }

        [Description("Remind about new software on startup.")]
        public bool ShowUpdateInfoOnStartup
        {
            get
            {
                return m_showUpdateInfoOnStartup;
            }

            set
            {
                if (m_showUpdateInfoOnStartup == value)
                {
                    return;
                }

                m_showUpdateInfoOnStartup = value;
            }
        }

        [Description("Enable verification of certificate of driver packages.")]
        public bool EnableCertificateVerification
        {
            get
            {
                return m_enableCertificateVerification;
            }

            set
            {
                m_enableCertificateVerification = value;
                // Runs on every assignment, even when the value is unchanged.
                PeldevioApplication.IsCertificateVerificationEnabled = m_enableCertificateVerification;
            }
        }

        public override string ToString()
        {
            return TextsIde.UpdateSoftwareOptions;
        }

        private bool m_showUpdateInfoOnStartup;
        private bool m_enableCertificateVerification;
    }
}
