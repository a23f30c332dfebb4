/*
 * Contract for trusting or rejecting certificate thumbprints and looking up that state.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
  internal interface ISessionCertificateTrust
  {
    bool IsTrusted(string thumbprint);
    bool IsRejected(string thumbprint);
    void Trust(string thumbprint);
    void Reject(string thumbprint);
  }
}
