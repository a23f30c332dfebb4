/*
 * Builds the OPC UA client configuration from four caller-supplied certificate store paths, the
 * running project's guid and the entry assembly's name. The assembly name is used twice: as
 * ApplicationName and as input to the certificate subject name. The guid is turned into the
 * ApplicationUri. Every store is opened as an X509Store. Untrusted certificates are rejected in
 * two places: by the security configuration and by the certificate validator.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
    /// <summary>
    /// Builds the OPC UA Application Configuration for this system. Reads the project guid
    /// from the running OS3 project; the caller supplies the resolved certificate-store
    /// paths and the current telemetry context.
    /// </summary>
    internal static class ApplicationConfigurationCreator
    {
        /// <summary>
        /// Shared by the application certificate and all three trust lists, so every store path
        /// must name an X509 store rather than a directory.
        /// </summary>
        private const string X509StoreType = "X509Store";
        private const string CertificateTypeString = "RsaSha256";

        /// <summary>
        /// Performs no validation or existence checks on the paths; they are copied into the
        /// configuration as given.
        /// </summary>
        internal static Opc.Ua.ApplicationConfiguration Create(
            string applicationCertificateStorePath,
            string trustedCertificatesStorePath,
            string issuerCertificatesStorePath,
            string rejectedCertificatesStorePath,
            Opc.Ua.ITelemetryContext telemetryContext)
        {
            // Read from global runtime state on each call, so the URI follows whichever project is
            // running when the configuration is built.
            Guid projectGuid = Common.Runtime.GlobalsBase.ProjectGuid;
            // Resolved once so that ApplicationName and the subject name derived from it cannot
            // diverge.
            string applicationName = GetApplicationName();

            // The client rejects SHA-1 signed certificates and keys shorter than 2048 bits. It
            // sends its certificate chain to servers, and its own certificate is not added to the
            // trusted store.
            return new Opc.Ua.ApplicationConfiguration
            {
                ApplicationName = applicationName,
                ApplicationUri = OpcUaCommon.ApplicationUriBuilder.Build(projectGuid),
                ApplicationType = Opc.Ua.ApplicationType.Client,

                SecurityConfiguration = new Opc.Ua.SecurityConfiguration
                {
                    ApplicationCertificate = new Opc.Ua.CertificateIdentifier
                    {
                        StoreType = X509StoreType,
                        StorePath = applicationCertificateStorePath,
                        SubjectName = OpcUaCommon.OpcUaConstants.GetApplicationSubjectName(applicationName),
                        CertificateTypeString = CertificateTypeString
                    },
                    TrustedPeerCertificates = new Opc.Ua.CertificateTrustList
                    {
                        StoreType = X509StoreType,
                        StorePath = trustedCertificatesStorePath
                    },
                    TrustedIssuerCertificates = new Opc.Ua.CertificateTrustList
                    {
                        StoreType = X509StoreType,
                        StorePath = issuerCertificatesStorePath
                    },
                    RejectedCertificateStore = new Opc.Ua.CertificateTrustList
                    {
                        StoreType = X509StoreType,
                        StorePath = rejectedCertificatesStorePath
                    },
                    AutoAcceptUntrustedCertificates = false,
                    RejectSHA1SignedCertificates = true,
                    MinimumCertificateKeySize = (ushort)2048,
                    SendCertificateChain = true,
                    AddAppCertToTrustedStore = false
                },
                ClientConfiguration = new Opc.Ua.ClientConfiguration(),
                CertificateValidator = new Opc.Ua.CertificateValidator(telemetryContext)
                {
                    AutoAcceptUntrustedCertificates = false
                }
            };
        }

        /// <summary>
        /// Uses the entry assembly's simple name, without version or culture.
        /// </summary>
        private static string GetApplicationName()
        {
            return Common.Utilities.PeldevioApplication.GetEntryAssembly().GetName().Name;
        }
    }
}
