using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Opc.Ua;
using Opc.Ua.Client;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public partial class OpcUaServerConnection
    {
        public ISession Session => session;

        /// <summary>
        /// An endpoint that sends no certificate needs no trust; otherwise the user is asked whether to
        /// trust the server's certificate.
        /// </summary>
        private async Task<bool> ValidateEndpoint(ApplicationConfiguration configuration, EndpointDescription endpoint)
        {
            byte[] serverCertificate = endpoint.ServerCertificate;
            if (serverCertificate == null || serverCertificate.Length == 0)
            {
                return true;
            }

            return await CertificateValidator_CertificateValidation(new X509Certificate2(serverCertificate)).ConfigureAwait(false);
        }
    }
}
