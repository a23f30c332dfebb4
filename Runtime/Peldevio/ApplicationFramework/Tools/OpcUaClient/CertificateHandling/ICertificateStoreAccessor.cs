/*
 * Contract for saving a certificate asynchronously into the rejected certificate store.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
  internal interface ICertificateStoreAccessor
  {
    public Task SaveToRejectedAsync(X509Certificate2 certificate);
  }
}
