// Stand-in for the OPC UA stack (Opc.Ua.Configuration): the application instance and its certificate check.
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace Opc.Ua.Configuration
{
    public class ApplicationInstance
    {
        public ApplicationInstance(ITelemetryContext telemetry)
        {
            m_Telemetry = telemetry;
        }

        private readonly ITelemetryContext m_Telemetry;

        public ApplicationConfiguration ApplicationConfiguration { get; set; }

        public ApplicationType ApplicationType { get; set; }

        public bool DisableCertificateAutoCreation { get; set; }

        /// <summary>
        /// True when the application certificate named in the configuration is in its store and valid now.
        /// This stand-in makes no certificates: with none there, the check fails.
        /// </summary>
        public Task<bool> CheckApplicationInstanceCertificatesAsync(bool silent)
        {
            var identifier = ApplicationConfiguration?.SecurityConfiguration?.ApplicationCertificate;
            if (identifier == null)
            {
                return Task.FromResult(false);
            }

            var store = (X509CertificateStore)identifier.OpenStore(m_Telemetry);
            try
            {
                DateTime now = DateTime.Now;
                bool found = store.Certificates.Cast<X509Certificate2>().Any(certificate =>
                    certificate.Subject.IndexOf(identifier.SubjectName ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0
                    && certificate.NotBefore <= now && now <= certificate.NotAfter);
                return Task.FromResult(found);
            }
            finally
            {
                store.Close();
            }
        }
    }
}
