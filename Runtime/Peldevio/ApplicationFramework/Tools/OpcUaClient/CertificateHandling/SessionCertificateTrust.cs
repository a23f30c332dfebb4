/*
 * Keeps, for the current session, thumbprints the user trusted or rejected, in two thread-safe
 * sets that use dictionaries with an unused byte value. Null or empty thumbprints are never stored
 * and always report false. Adding a duplicate does nothing, and nothing is ever removed, so one
 * thumbprint can be in both sets.
 */
using System.Collections.Concurrent;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
    internal sealed class SessionCertificateTrust : ISessionCertificateTrust
    {
        private readonly ConcurrentDictionary<string, byte> m_TrustedThumbprints = new ConcurrentDictionary<string, byte>();
        private readonly ConcurrentDictionary<string, byte> m_RejectedThumbprints = new ConcurrentDictionary<string, byte>();

        public bool IsTrusted(string thumbprint) =>
            !string.IsNullOrEmpty(thumbprint) && m_TrustedThumbprints.ContainsKey(thumbprint);

        public bool IsRejected(string thumbprint) =>
            !string.IsNullOrEmpty(thumbprint) && m_RejectedThumbprints.ContainsKey(thumbprint);

        public void Trust(string thumbprint)
        {
            if (!string.IsNullOrEmpty(thumbprint))
                m_TrustedThumbprints.TryAdd(thumbprint, 0);
        }

        public void Reject(string thumbprint)
        {
            if (!string.IsNullOrEmpty(thumbprint))
                m_RejectedThumbprints.TryAdd(thumbprint, 0);
        }
    }
}
