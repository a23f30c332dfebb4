/*
 * Provides the IDE-side license service as a lazily created singleton. It reports a license as
 * always found, does nothing in the run and version-mismatch steps, and clears its license root
 * component when a project closes. A SettingsChanged event, reached through the ILicenseServiceIDE
 * interface, lets callers such as the license root designer announce that license settings
 * changed. The interface members only forward to the protected virtual event and method.
 */
using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.License;

namespace Peldevio.ApplicationFramework.Tools.License
{
    /// <summary>
    /// Implementation of the ILicenseService. For the IDE.
    /// </summary>
    public class LicenseServiceIDE : LicenseService, ILicenseServiceIDE
    {
        // singleton instance.
        private static LicenseServiceIDE m_Instance = null;

        /// <summary>
        /// Backing delegate for SettingsChanged; it is null while nobody is subscribed.
        /// </summary>
        private EventHandler m_SettingsChanged;

        /// <summary>
        /// This is the actual singleton instance of the license service.
        /// </summary>
        public static LicenseServiceIDE Instance
        {
            get
            {
                // The instance is created on first access, and every later read returns that same
                // instance.
                if (m_Instance == null)
                    m_Instance = new LicenseServiceIDE();
                return m_Instance;
            }
        }

        /// <summary>
        /// Private constructor. Use Instance.
        /// </summary>
        private LicenseServiceIDE()
            : base()
        {
            IProjectManager pm = ServiceContainerCF.GetService<IProjectManager>();
            // Without a project manager service the close hook is never installed, so the license
            // root is not cleared when a project closes.
            if (pm != null)
            {
                // if we close the project, clear the license.
                pm.ProjectClosed += new EventHandler<Peldevio.ApplicationFramework.Interfaces.Events.ProjectEventArgs>(this.OnProjectClosed);
            }
        }

        protected override void Run(bool showStartupMessage)
        {
        }
        private void OnProjectClosed(object sender, EventArgs e)
        {
            LicenseRootComponent = null;
        }

        protected override void CheckAndWarnForMismatchingVersion()
        {
        }

        /// <summary>
        /// A license counts as present unconditionally, whatever the base class would otherwise
        /// check.
        /// </summary>
        protected override bool LicenseFound()
        {
            return true;
        }

        protected virtual event EventHandler SettingsChanged
        {
            add
            {
                m_SettingsChanged += value;
            }
            remove
            {
                m_SettingsChanged -= value;
            }
        }

        protected virtual void FireSettingsChanged()
        {
            // The null check skips raising the event when no handler is attached; handlers get
            // this service as sender and null event args.
            if (m_SettingsChanged != null)
                m_SettingsChanged(this, null);
        }

        #region ILicenseServiceIDE Members

        event EventHandler ILicenseServiceIDE.SettingsChanged
        {
            add
            {
                SettingsChanged += value;
            }
            remove
            {
                SettingsChanged -= value;
            }
        }

        void ILicenseServiceIDE.FireSettingsChanged()
        {
            FireSettingsChanged();
        }

        #endregion
    }
}
