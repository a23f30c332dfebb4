// Stand-in for the OPC UA stack (Opc.Ua): application configuration, certificate stores, validator, endpoints and telemetry.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Opc.Ua
{
    public enum ApplicationType
    {
        Server = 0,
        Client = 1,
        ClientAndServer = 2,
        DiscoveryServer = 3
    }

    public class ApplicationConfiguration
    {
        public string ApplicationName { get; set; }

        public string ApplicationUri { get; set; }

        public ApplicationType ApplicationType { get; set; }

        public SecurityConfiguration SecurityConfiguration { get; set; }

        public ClientConfiguration ClientConfiguration { get; set; }

        public TransportQuotas TransportQuotas { get; set; }

        public CertificateValidator CertificateValidator { get; set; }
    }

    public class ClientConfiguration
    {
    }

    /// <summary>The limits of the messages a channel sends and takes.</summary>
    public class TransportQuotas
    {
        public int OperationTimeout { get; set; }

        public int MaxMessageSize { get; set; }

        public int MaxArrayLength { get; set; }

        public int MaxStringLength { get; set; }

        public int MaxByteStringLength { get; set; }
    }

    public class SecurityConfiguration
    {
        public CertificateIdentifier ApplicationCertificate { get; set; }

        public CertificateTrustList TrustedPeerCertificates { get; set; }

        public CertificateTrustList TrustedIssuerCertificates { get; set; }

        public CertificateTrustList RejectedCertificateStore { get; set; }

        public bool AutoAcceptUntrustedCertificates { get; set; }

        public bool RejectSHA1SignedCertificates { get; set; }

        public ushort MinimumCertificateKeySize { get; set; }

        public bool SendCertificateChain { get; set; }

        public bool AddAppCertToTrustedStore { get; set; }
    }

    /// <summary>A certificate store given by type ("X509Store") and path ("CurrentUser\Name" or "LocalMachine\Name").</summary>
    public class CertificateStoreIdentifier
    {
        public string StoreType { get; set; }

        public string StorePath { get; set; }

        public ICertificateStore OpenStore(ITelemetryContext telemetry)
        {
            return new X509CertificateStore(StorePath);
        }

        public override string ToString()
        {
            return StoreType + ":" + StorePath;
        }
    }

    public class CertificateTrustList : CertificateStoreIdentifier
    {
    }

    public class CertificateIdentifier : CertificateStoreIdentifier
    {
        public string SubjectName { get; set; }

        public string CertificateTypeString { get; set; }
    }

    public interface ICertificateStore
    {
        Task AddAsync(X509Certificate2 certificate, char[] password = null, CancellationToken ct = default);

        void Close();
    }

    /// <summary>A certificate store of the operating system's X.509 stores.</summary>
    internal sealed class X509CertificateStore : ICertificateStore
    {
        private readonly X509Store m_Store;

        public X509CertificateStore(string storePath)
        {
            var location = StoreLocation.CurrentUser;
            string name = storePath ?? string.Empty;
            int separator = name.IndexOf('\\');
            if (separator >= 0)
            {
                // A location that names no store location of the system (such as "CurrentLocalUser") is the current user's.
                if (!Enum.TryParse(name.Substring(0, separator), true, out location))
                {
                    location = StoreLocation.CurrentUser;
                }

                name = name.Substring(separator + 1);
            }

            m_Store = new X509Store(name, location);
            m_Store.Open(OpenFlags.ReadWrite);
        }

        internal X509Certificate2Collection Certificates => m_Store.Certificates;

        public Task AddAsync(X509Certificate2 certificate, char[] password = null, CancellationToken ct = default)
        {
            m_Store.Add(certificate);
            return Task.CompletedTask;
        }

        public void Close()
        {
            m_Store.Close();
        }
    }

    public class CertificateValidationEventArgs : EventArgs
    {
        public CertificateValidationEventArgs(ServiceResult error, X509Certificate2 certificate)
        {
            Error = error;
            Certificate = certificate;
        }

        public ServiceResult Error { get; }

        public X509Certificate2 Certificate { get; }

        public bool Accept { get; set; }
    }

    public delegate void CertificateValidationEventHandler(CertificateValidator sender, CertificateValidationEventArgs e);

    public class CertificateValidator
    {
        public CertificateValidator(ITelemetryContext telemetry)
        {
        }

        public bool AutoAcceptUntrustedCertificates { get; set; }

        public event CertificateValidationEventHandler CertificateValidation;

        /// <summary>Takes the validation settings of the configuration.</summary>
        public Task UpdateAsync(ApplicationConfiguration configuration)
        {
            if (configuration?.SecurityConfiguration != null)
            {
                AutoAcceptUntrustedCertificates |= configuration.SecurityConfiguration.AutoAcceptUntrustedCertificates;
            }

            return Task.CompletedTask;
        }
    }

    /// <summary>The uris of the security policies of the specification.</summary>
    public static class SecurityPolicies
    {
        public const string Basic128Rsa15 = "http://opcfoundation.org/UA/SecurityPolicy#Basic128Rsa15";
        public const string Basic256 = "http://opcfoundation.org/UA/SecurityPolicy#Basic256";
    }

    public class EndpointDescription
    {
        public string EndpointUrl { get; set; }

        public MessageSecurityMode SecurityMode { get; set; }

        public string SecurityPolicyUri { get; set; }

        public byte SecurityLevel { get; set; }

        /// <summary>The server's certificate as the server sends it (DER, its chain after it).</summary>
        public byte[] ServerCertificate { get; set; }
    }

    public class EndpointDescriptionCollection : List<EndpointDescription>
    {
    }

    public class EndpointConfiguration
    {
        public int OperationTimeout { get; set; }

        public static EndpointConfiguration Create()
        {
            return new EndpointConfiguration();
        }

        public static EndpointConfiguration Create(ApplicationConfiguration applicationConfiguration)
        {
            var configuration = new EndpointConfiguration();
            if (applicationConfiguration?.TransportQuotas != null)
            {
                configuration.OperationTimeout = applicationConfiguration.TransportQuotas.OperationTimeout;
            }

            return configuration;
        }
    }

    [Flags]
    public enum DiagnosticsMasks
    {
        None = 0
    }

    public class ConfiguredEndpoint
    {
        private readonly EndpointDescription m_Description;
        private readonly EndpointConfiguration m_Configuration;

        public ConfiguredEndpoint(object collection, EndpointDescription description, EndpointConfiguration configuration)
        {
            m_Description = description;
            m_Configuration = configuration;
        }
    }

    public interface ITransportWaitingConnection
    {
    }

    /// <summary>
    /// Finds the endpoints of a server. This stand-in has no OPC UA transport: every attempt to reach a
    /// server fails with BadNotConnected, as it does when no server answers.
    /// </summary>
    public sealed class DiscoveryClient : IDisposable
    {
        private DiscoveryClient()
        {
        }

        public static Task<DiscoveryClient> CreateAsync(ApplicationConfiguration configuration, Uri discoveryUrl, EndpointConfiguration endpointConfiguration)
        {
            throw new ServiceResultException(StatusCodes.BadNotConnected,
                "Cannot reach " + discoveryUrl + ": the OPC UA stack stand-in has no transport.");
        }

        public static Task<DiscoveryClient> CreateAsync(Uri discoveryUrl, EndpointConfiguration endpointConfiguration, ApplicationConfiguration configuration, DiagnosticsMasks diagnosticsMasks, CancellationToken ct = default)
        {
            return CreateAsync(configuration, discoveryUrl, endpointConfiguration);
        }

        public Task<EndpointDescriptionCollection> GetEndpointsAsync(IList<string> profileUris, CancellationToken ct = default)
        {
            throw new ServiceResultException(StatusCodes.BadNotConnected, "The OPC UA stack stand-in has no transport.");
        }

        public void Dispose()
        {
        }
    }

    public interface IUserIdentity
    {
    }

    public class UserIdentity : IUserIdentity
    {
        private readonly string m_UserName;
        private readonly byte[] m_Password;

        /// <summary>The anonymous user.</summary>
        public UserIdentity()
        {
        }

        public UserIdentity(string userName, byte[] password)
        {
            m_UserName = userName;
            m_Password = password;
        }
    }

    public interface ITelemetryContext
    {
    }

    public class TelemetryContextBase : ITelemetryContext
    {
        private readonly ILoggerFactory m_LoggerFactory;

        public TelemetryContextBase(ILoggerFactory loggerFactory)
        {
            m_LoggerFactory = loggerFactory;
        }
    }
}
