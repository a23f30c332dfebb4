/*
 * Offers a development-time way to handle OPC UA server certificates that land in the current
 * user's rejected store, by asking the user what to do with them. The interface entry point moves
 * a small Idle/Pending/Showing state from Idle to Pending, marshals onto the UI thread, and waits
 * for the startup screen guard before showing the trust dialog. The chosen decision then either
 * copies the certificates into the trusted store, or records their thumbprints in the session
 * trust and deletes them from the rejected store. A dismissed dialog queues the same flow again,
 * and the state always returns to Idle in a finally block.
 */
using System;
using System.Security.Cryptography.X509Certificates;

using log4net;

using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;


using Core.Api.Utilities;

using Opc.Ua;
using Opc.Ua.Client;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
    /// <summary>
    ///     Dev-mode certificate handling: shows a certificate trust dialog that lets the user decide whether to trust the
    ///     server certificates permanently, for this session only, or reject them.
    /// </summary>
    internal class DevModeCertificateStrategy : ICertificateStrategy
    {
        private static readonly log4net.ILog Log = LogManager.GetLogger(typeof(DevModeCertificateStrategy));

        private const string Os3PrefixClient = "OS3_UA_MachineDefault_Client";

        /// <summary>
        /// Because this string constant is named StoreLocation, every X509Store call below has to
        /// spell out the enum with its full namespace.
        /// </summary>
        private const string StoreLocation = @"CurrentUser\";
        /// <summary>
        /// The own-store constant already includes the "CurrentUser\" prefix. The other three
        /// stores each have a bare name, which X509Store takes along with a separate location, and
        /// a prefixed path, which goes to the configuration creator.
        /// </summary>
        private const string OwnCertificatesStoreName = @$"{StoreLocation}{Os3PrefixClient}_own";
        private const string TrustedCertificatesStoreName = @$"{Os3PrefixClient}_trusted";
        private const string IssuerCertificatesStoreName = @$"{Os3PrefixClient}_issuers";
        private const string RejectedCertificatesStoreName = @$"{Os3PrefixClient}_rejected";

        private const string TrustedCertificatesStorePath = @$"{StoreLocation}{TrustedCertificatesStoreName}";
        private const string IssuerCertificatesStorePath = @$"{StoreLocation}{IssuerCertificatesStoreName}";
        private const string RejectedCertificatesStorePath = @$"{StoreLocation}{RejectedCertificatesStoreName}";

        private readonly ICertificateTrustDialog m_TrustDialog;

        private readonly ISessionCertificateTrust m_SessionTrust;
        private readonly StartupScreenGuard m_StartupScreenGuard;

        /// <summary>
        /// Every read and write of m_DialogState happens under this lock, so concurrent callers see
        /// one consistent state.
        /// </summary>
        private readonly object m_PendingLock = new object();

        /// <summary>
        /// The state cycles Idle → Pending (a request is queued) → Showing (the dialog is open) →
        /// Idle.
        /// </summary>
        private enum DialogState
        {
            Idle,
            Pending,
            Showing
        }

        private DialogState m_DialogState;

        public DevModeCertificateStrategy(ICertificateTrustDialog trustDialog, ISessionCertificateTrust sessionTrust, ILazy<IScreenManager> screenManager)
        {
            m_TrustDialog = trustDialog;
            m_SessionTrust = sessionTrust;
            // The guard is built once and holds the lazily resolved screen manager, so the screen
            // manager is not needed at construction time.
            m_StartupScreenGuard = new StartupScreenGuard(screenManager);
        }

        /// <summary>
        /// Empties the rejected store of every certificate present at call time, without asking the
        /// user or touching session trust.
        /// </summary>
        public void CleanUpRejectedCertificates()
        {
            var certificates = GetRejectedCertificates();
            RemoveFromRejectedStore(certificates);
        }

        /// <summary>
        ///     Shows the trust dialog asynchronously on the UI thread.
        ///     Non-blocking - the user has as much time as needed to decide.
        ///     Any per-thumbprint trust/rejection the user makes for this connection is stored via
        ///     <see cref="m_SessionTrust" />. Permanently trusted certificates are moved to the Trusted Store.
        /// </summary>
        private void ShowCertificateUntrustedDialog()
        {
            if (PeldevioApplication.InvokeRequired)
            {
                // Posts this same method to the UI thread and returns at once; when the posted
                // call runs, InvokeRequired is false and it continues below.
                PeldevioApplication.InvokeAsynchronous(ShowCertificateUntrustedDialog);
                return;
            }

            // Defer the dialog until the startup screen has finished closing so we never
            // compete with Screen0 for foreground focus.
            m_StartupScreenGuard.ExecuteWhenReady(HandleUntrustedCertificates);
        }

        private void HandleUntrustedCertificates()
        {
            // Guard against duplicate dialogs when multiple threads fire concurrently.
            lock (m_PendingLock)
            {
                // A Pending state is allowed through because it is the normal state set by the
                // interface entry point; only a second concurrent Showing is blocked.
                if (m_DialogState == DialogState.Showing) return;
                m_DialogState = DialogState.Showing;
            }

            try
            {
                // Early returns below still pass through the finally block, so the state never
                // stays stuck at Showing.
                var certificates = GetRejectedCertificates();

                if (certificates.Count == 0)
                {
                    return;
                }

                var filteredCerts = new X509Certificate2Collection();

                // Thumbprints already rejected for this session are skipped. For example, if the
                // store holds three certificates and one was rejected earlier, the dialog lists
                // only two.
                foreach (var cert in certificates)
                {
                    if (!m_SessionTrust.IsRejected(cert.Thumbprint))
                    {
                        filteredCerts.Add(cert);
                    }
                }

                if (filteredCerts.Count == 0)
                {
                    return;
                }

                var decision = m_TrustDialog.Show(filteredCerts);

                switch (decision)
                {
                    case CertificateTrustDecision.TrustPermanently:
                        // MoveCertificatesToTrusted has no catch of its own, so a store failure
                        // escapes this method after the finally block has reset the state.
                        MoveCertificatesToTrusted(filteredCerts);
                        break;
                    case CertificateTrustDecision.TrustOnce:
                        HandleCerts(filteredCerts, m_SessionTrust.Trust);
                        break;
                    case CertificateTrustDecision.Reject:
                        HandleCerts(filteredCerts, m_SessionTrust.Reject);
                        break;
                    case CertificateTrustDecision.Dismissed:
                        // Re-queues the whole flow so the dialog comes back; by then the finally
                        // block has set the state to Idle, and the Showing check lets it through.
                        PeldevioApplication.InvokeAsynchronous(ShowCertificateUntrustedDialog);
                        break;
                }
            }
            finally
            {
                lock (m_PendingLock)
                {
                    m_DialogState = DialogState.Idle;
                }
            }
        }

        protected virtual X509Certificate2Collection GetRejectedCertificates()
        {
            using (var store = new X509Store(RejectedCertificatesStoreName, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);

                // Copies the certificates into a new collection, so the result is separate from
                // the store object that is disposed when this block ends.
                var allCertificates = new X509Certificate2Collection(store.Certificates);

                return allCertificates;
            }
        }

        protected virtual void RemoveFromRejectedStore(X509Certificate2Collection certificates)
        {
            try
            {
                using var store = new X509Store(RejectedCertificatesStoreName, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);

                foreach (var certificate in certificates)
                {
                    store.Remove(certificate);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers such as HandleCerts keep any
                // session decisions they have already recorded.
                Log.Warn("Failed to remove rejected certificate store", ex);
            }
        }

        protected virtual void MoveCertificatesToTrusted(X509Certificate2Collection certificates)
        {
            using (var rejectedStore = new X509Store(RejectedCertificatesStoreName, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser))
            using (var trustedStore = new X509Store(TrustedCertificatesStoreName, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser))
            {
                rejectedStore.Open(OpenFlags.ReadWrite);
                trustedStore.Open(OpenFlags.ReadWrite);

                foreach (var certificate in certificates)
                {
                    // Each certificate is added to the trusted store before it is removed from the
                    // rejected store, so it is never removed without first being added.
                    trustedStore.Add(certificate);

                    Log.InfoFormat("Certificate moved to trusted store: {0} ({1})", certificate.Subject, certificate.Thumbprint);

                    rejectedStore.Remove(certificate);

                    Log.InfoFormat("Certificate removed from rejected store: {0} ({1})", certificate.Subject, certificate.Thumbprint);
                }
            }
        }

        private void HandleCerts(X509Certificate2Collection filteredCerts, Action<string> action)
        {
            foreach (var cert in filteredCerts)
            {
                // Session decisions are recorded before the store removal, so the decision holds
                // even if the removal fails and only a warning is logged.
                action.Invoke(cert.Thumbprint);
            }

            RemoveFromRejectedStore(filteredCerts);
        }

        void ICertificateStrategy.HandleUntrustedCertificate()
        {
            lock (m_PendingLock)
            {
                if (m_DialogState != DialogState.Idle) return;
                m_DialogState = DialogState.Pending;
            }

            ShowCertificateUntrustedDialog();
        }

        void ICertificateStrategy.ResetCertificateState()
        {
            lock (m_PendingLock)
            {
                if(m_DialogState == DialogState.Pending)
                    m_DialogState = DialogState.Idle;
            }

            // Only a Pending request is cancelled; while a dialog is Showing, the state is left
            // alone and that dialog completes.
            m_StartupScreenGuard.CancelPending();
        }

        ApplicationConfiguration ICertificateStrategy.CreateApplicationConfiguration(ITelemetryContext telemetryContext)
        {
            return ApplicationConfigurationCreator.Create(
                OwnCertificatesStoreName,
                TrustedCertificatesStorePath,
                IssuerCertificatesStorePath,
                RejectedCertificatesStorePath,
                telemetryContext
            );
        }
    }
}
