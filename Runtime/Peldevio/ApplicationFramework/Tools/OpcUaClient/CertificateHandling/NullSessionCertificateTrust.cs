/*
 * Session trust that remembers nothing: both queries always return false, so the strategy never
 * filters any certificate out.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
    internal sealed class NullSessionCertificateTrust : ISessionCertificateTrust
    {
        public bool IsTrusted(string thumbprint) => false;
        public bool IsRejected(string thumbprint) => false;
        public void Trust(string thumbprint) { }
        public void Reject(string thumbprint) { }
    }
}
