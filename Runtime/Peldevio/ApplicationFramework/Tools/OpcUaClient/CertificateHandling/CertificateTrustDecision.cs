/*
 * Possible outcomes of asking whether to trust a server certificate.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
  internal enum CertificateTrustDecision
  {
    TrustPermanently,
    TrustOnce,
    Reject,
    Dismissed
  }
}
