/*
 * Writes a certificate into the rejected-certificate store supplied at construction. Each call to
 * SaveToRejectedAsync opens the store with the stored telemetry context, adds the certificate and
 * closes the store. No store handle is kept between calls. Any failure along the way is caught and
 * logged, so the returned task completes without a fault.
 */
using System;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
    /// <summary>
    /// Default <see cref="ICertificateStoreAccessor"/> implementation that delegates to
    /// <see cref="Opc.Ua.CertificateStoreIdentifier.OpenStore"/> and
    /// <see cref="Opc.Ua.ICertificateStore.AddAsync(X509Certificate2, char[], System.Threading.CancellationToken)"/>.
    /// Exceptions are logged and not passed on to the caller.
    /// </summary>
    internal sealed class CertificateStoreAccessor : ICertificateStoreAccessor
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(CertificateStoreAccessor));

        private readonly Opc.Ua.CertificateStoreIdentifier m_RejectedCertificateStore;
        private readonly Opc.Ua.ITelemetryContext m_TelemetryContext;

        public CertificateStoreAccessor(
            Opc.Ua.CertificateStoreIdentifier rejectedCertificateStore,
            Opc.Ua.ITelemetryContext telemetryContext)
        {
            m_RejectedCertificateStore = rejectedCertificateStore;
            m_TelemetryContext = telemetryContext;
        }

        /// <summary>
        /// Callers can await this without handling errors; a failed save only shows up in the log.
        /// </summary>
        public async Task SaveToRejectedAsync(X509Certificate2 certificate)
        {
            try
            {
                // The store is opened fresh on every call rather than cached in a field.
                Opc.Ua.ICertificateStore store = m_RejectedCertificateStore.OpenStore(m_TelemetryContext);
                await store.AddAsync(certificate).ConfigureAwait(false);
                store.Close();
            }
            catch (Exception exception)
            {
                // Logs the store identifier's string form so the failing store can be identified.
                Log.Error($"Error saving certificate to {m_RejectedCertificateStore}", exception);
            }
        }
    }
}
