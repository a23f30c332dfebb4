/*
 * Supplies the client's ApplicationConfiguration and manages the "certificate not trusted" prompt.
 * Store paths are built from the project guid under the LocalMachine location.
 * HandleUntrustedCertificate sets a pending flag under a lock, so further reports are ignored
 * while it is set. It then moves to the UI thread and defers the message box until the startup
 * screen is ready. ResetCertificateState is the only path that clears the flag, and it also
 * cancels any deferred dialog.
 */
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Opc.Ua;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
    /// <summary>
    /// Production <see cref="ICertificateStrategy"/>. Constructs the OPC UA
    /// <see cref="ApplicationConfiguration"/> via <see cref="ApplicationConfigurationCreator"/>,
    /// resolving the certificate store paths from the project GUID of the running
    /// OS3 project. When an untrusted certificate surfaces, a message box is shown once the
    /// startup screen is ready; only one dialog is pending at a time.
    /// </summary>
    internal class CertificateStrategy : ICertificateStrategy
    {
        private const string Os3Prefix = "OS3_";
        private const string StoreLocation = "LocalMachine\\";
        /// <summary>
        /// For a project guid G, string.Format produces "LocalMachine\OS3_G_trusted", with G in the
        /// standard hyphenated form.
        /// </summary>
        private const string TrustedCertificatesStorePathTemplate = StoreLocation + Os3Prefix + "{0}_trusted";
        private const string IssuerCertificatesStorePathTemplate = StoreLocation + Os3Prefix + "{0}_issuers";
        private const string RejectedCertificatesStorePathTemplate = StoreLocation + Os3Prefix + "{0}_rejected";

        private readonly ILazy<IMessageBoxServiceCF> m_MessageBoxService;
        private readonly StartupScreenGuard m_StartupScreenGuard;
        /// <summary>
        /// Read and written only inside m_PendingLock. Showing or dismissing the dialog does not
        /// reset it.
        /// </summary>
        private bool m_DialogPending;
        private readonly object m_PendingLock = new object();

        public CertificateStrategy(
            ILazy<IMessageBoxServiceCF> messageBoxService,
            ILazy<IScreenManager> screenManager)
        {
            m_MessageBoxService = messageBoxService;
            m_StartupScreenGuard = new StartupScreenGuard(screenManager);
        }

        /// <summary>
        /// Unlike the three trust-list paths, this name comes from OpcUaConstants, so the client's
        /// own certificate store follows that shared naming rule.
        /// </summary>
        private string OwnCertificatesStorePath
            => StoreLocation + OpcUaConstants.GetApplicationStoreName(GlobalsBase.ProjectGuid);

        private void ClearPending()
        {
            lock (m_PendingLock)
            {
                m_DialogPending = false;
            }
        }

        private void ShowCertificateUntrustedDialog()
        {
            // When called off the UI thread, the method re-posts itself there and returns
            // immediately. The dialog therefore always runs on the UI thread.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(ShowCertificateUntrustedDialog);
                return;
            }

            // Defers the prompt until the startup screen is ready, as decided by
            // StartupScreenGuard.
            m_StartupScreenGuard.ExecuteWhenReady(HandleUntrustedCertificates);
        }

        private void HandleUntrustedCertificates()
        {
            // Ignore is the default button. Choosing it falls through both checks below and ends
            // with no action.
            PeldevioDialogResult result = m_MessageBoxService.Value.Show(
                TextsCF.OpcUaCertificateNotTrustedDescription,
                TextsCF.OpcUaCertificateNotTrustedTitle,
                PeldevioMessageBoxButtons.AbortRetryIgnore,
                PeldevioDialogResult.Ignore);

            // Retry posts the whole show path again, so the same dialog reappears through the
            // startup-screen guard; the pending flag stays set throughout.
            if (result == PeldevioDialogResult.Retry)
            {
                PeldevioApplication.InvokeAsynchronous(ShowCertificateUntrustedDialog);
                return;
            }

            if (result == PeldevioDialogResult.Abort)
            {
                // Abort opens the system settings page for the "Runtime.CF" section.
                Common.OS3.OS3Integration.ShowSystemSettings("Runtime.CF", null);
            }
        }

        ApplicationConfiguration ICertificateStrategy.CreateApplicationConfiguration(ITelemetryContext telemetryContext)
        {
            return ApplicationConfigurationCreator.Create(
                OwnCertificatesStorePath,
                string.Format(TrustedCertificatesStorePathTemplate, GlobalsBase.ProjectGuid),
                string.Format(IssuerCertificatesStorePathTemplate, GlobalsBase.ProjectGuid),
                string.Format(RejectedCertificatesStorePathTemplate, GlobalsBase.ProjectGuid),
                telemetryContext);
        }

        void ICertificateStrategy.HandleUntrustedCertificate()
        {
            // Test-and-set happens under the lock, so concurrent reports yield at most one dialog
            // until ResetCertificateState runs.
            lock (m_PendingLock)
            {
                if (m_DialogPending)
                {
                    return;
                }
                m_DialogPending = true;
            }

            // Called after the lock is released, so thread marshalling and the deferred dialog
            // never run while m_PendingLock is held.
            ShowCertificateUntrustedDialog();
        }

        void ICertificateStrategy.ResetCertificateState()
        {
            // The flag is cleared before the deferred action is cancelled, so a later untrusted
            // report can schedule a new dialog.
            ClearPending();
            m_StartupScreenGuard.CancelPending();
        }
    }
}
