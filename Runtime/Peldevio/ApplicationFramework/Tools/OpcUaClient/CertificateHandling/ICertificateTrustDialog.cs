/*
 * Contract for showing a certificate collection and returning the user's trust decision.
 */
using System.Security.Cryptography.X509Certificates;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
  internal interface ICertificateTrustDialog
  {
    CertificateTrustDecision Show(X509Certificate2Collection certificates);
  }
}
