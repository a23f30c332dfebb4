/*
 * Opens an OPC UA client session to a server URL and asks the user in a dialog whether to trust a
 * server certificate that is not already trusted. ConnectAsync first tears down any earlier
 * connection and builds a fresh client application configuration. It then hooks the certificate
 * validator, discovers the server's endpoints under a 5-second limit and picks one through
 * OpcUaEndpointSelector. Finally it validates that endpoint and creates the session. The raw bytes
 * of the certificate accepted during validation are kept so that the validator's later events for
 * that same certificate are accepted. DisconnectAsync and Dispose reset all of this state, so one
 * instance can be reconnected repeatedly.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaCommon;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;
using Peldevio.ApplicationFramework.Resources.Texts;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Configuration;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public partial class OpcUaServerConnection : IOpcUaServerConnection, IDisposable
    {
        private const string CertificateStoreType = "X509Store";

        private const string CertificateType = "RsaSha256";

        private const string ClientApplicationName = "iXDeveloper3-OPCUA-Client";

        private static readonly ILog Log = LogManager.GetLogger(typeof(OpcUaServerConnection));

        /// <summary>
        /// Resolved only when the trust dialog is actually shown.
        /// </summary>
        private readonly ILazy<IMessageBoxServiceIde> iMessageBoxService;

        /// <summary>
        /// Null while not connected; assigned only after session creation succeeds.
        /// </summary>
        private ISession session;

        /// <summary>
        /// Set at the start of ConnectAsync before discovery, because the discovery client and its
        /// timeout message both read it.
        /// </summary>
        private Uri serverUri;

        /// <summary>
        /// Static, so every instance and every connection shares one telemetry context.
        /// </summary>
        private static readonly ITelemetryContext TelemetryContext = new FileLoggedTelemetry();

        /// <summary>
        /// Rebuilt on every connect; its certificate validator is the one the event handler is
        /// attached to and later detached from.
        /// </summary>
        private ApplicationInstance application;

        /// <summary>
        /// Stays null when no user name is given; that null goes both to endpoint selection and to
        /// session creation.
        /// </summary>
        private readonly IUserIdentity userIdentity;

        private readonly OpcUaConnectionSecurityOptions securityOptions;

        /// <summary>
        /// Encoded bytes of the server certificate accepted for the current connection; null
        /// outside a connection.
        /// </summary>
        private byte[] acceptedServerCertificate;

        public OpcUaServerConnection(string userName, string password, OpcUaConnectionSecurityOptions securityOptions, ILazy<IMessageBoxServiceIde> iMessageBoxService)
        {
            // Only a non-empty user name creates an identity, and the password must then be
            // non-null because Encoding.GetBytes throws on a null string.
            if (!string.IsNullOrEmpty(userName))
            {
                userIdentity = new UserIdentity(userName, Encoding.UTF8.GetBytes(password));
            }
            this.securityOptions = securityOptions;
            this.iMessageBoxService = iMessageBoxService;
        }

        /// <summary>
        /// Default instance: no credentials, message security mode None, and the message box
        /// service taken from the service container.
        /// </summary>
        public OpcUaServerConnection() : this(string.Empty, string.Empty, new OpcUaConnectionSecurityOptions(OpcUaMessageSecurityMode.None, null), ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>())
        {
            
        }

        public async Task DisconnectAsync()
        {
            if (session != null)
            {
                await session.CloseAsync().ConfigureAwait(false);
                session = null;
            }

            // Must run before application is nulled below, since the detach reads application;
            // skipping it would leave the handler on the old validator.
            RemoveApplicationCertificateValidation();

            // Cleared so a certificate accepted for one server cannot be auto-accepted on a later
            // connection.
            acceptedServerCertificate = null;
            application = null;
            serverUri = null;
        }
 
        public async Task<ISession> ConnectAsync(string url)
        {
            // Closing first ensures no previous session, handler or accepted certificate carries
            // over to the new server.
            await DisconnectAsync().ConfigureAwait(false);
            // A new GUID per call gives each connect a distinct value, later passed as the session
            // name argument of CreateAsync.
            string transportQuotasInitialValue = $"{Constants.OpcUaTransportKeyName}{Guid.NewGuid().ToString()}";
            serverUri = new Uri(url);

            application = CreateApplication();

            // The false argument runs the instance-certificate check without interactive prompts;
            // auto-creation is enabled in CreateApplication.
            var certAccepted = await application.CheckApplicationInstanceCertificatesAsync(false);

            // Attached before discovery and session creation so that validation events raised by
            // both reach the handler.
            application.ApplicationConfiguration.CertificateValidator.CertificateValidation += CertificateValidator_CertificateValidation;

            // Null means the selector found no endpoint matching the security options and
            // identity.
            var selectedEndpoint = await GetPreferredEndpointAsync(url).ConfigureAwait(false);

            if (selectedEndpoint == null)
            {
                throw new ApplicationException(TextsIde.NoMatchingEndpointOnOPCUAServer);
            }

            var endpointConfiguration = EndpointConfiguration.Create(application.ApplicationConfiguration);
            var endpoint = new ConfiguredEndpoint(null, selectedEndpoint, endpointConfiguration);
            var sessionFactory = new DefaultSessionFactory(TelemetryContext);

            // False from ValidateEndpoint aborts the connect as a cancellation rather than a
            // failure.
            var validationResult = await ValidateEndpoint(application.ApplicationConfiguration, selectedEndpoint).ConfigureAwait(false);
            if (!validationResult)
            {
                throw new OperationCanceledException(TextsIde.OpcUaServerCertificateNotTrusted);
            }

            // Stored only after validation passes, so during session creation the handler accepts
            // exactly this certificate and no other.
            acceptedServerCertificate = selectedEndpoint.ServerCertificate;

            session = await NewSessionAsyncCore(sessionFactory, endpoint, transportQuotasInitialValue, url).ConfigureAwait(false);
            return session;
        }

        private async Task<ISession> NewSessionAsyncCore(DefaultSessionFactory factory, ConfiguredEndpoint configuredEndpoint, string transportQuotasInitialValue, string url)
        {
            try
            {
                // No endpoint update and no domain check before connecting, a 60000 ms session
                // timeout, and no preferred locales.
                return await factory.CreateAsync(
                    application.ApplicationConfiguration,
                    configuredEndpoint,
                    false,
                    false,
                    transportQuotasInitialValue,
                    60000,
                    userIdentity,
                    null,
                    CancellationToken.None).ConfigureAwait(false);
            }
            catch (ServiceResultException sre)
            {
                // Maps credential rejections to a message about user name and password; for
                // example, BadUserAccessDenied produces the access-denied text plus that hint. The
                // original exception is not attached as the inner exception.
                if (sre.StatusCode == StatusCodes.BadIdentityTokenRejected || sre.StatusCode == StatusCodes.BadUserAccessDenied)
                {
                    throw new ServiceResultException($"{TextsIde.AccessDeniedByServer.CurrentCultureFormat(url)}{Environment.NewLine}{TextsIde.PleaseVerifyUsernameAndPassword}");

                }
                // Maps certificate and security-check failures to a hint that the server must
                // trust this client application.
                if (sre.StatusCode == StatusCodes.BadCertificateUntrusted || sre.StatusCode == StatusCodes.BadSecurityChecksFailed)
                {
                    throw new ServiceResultException($"{TextsIde.AccessDeniedByServer.CurrentCultureFormat(url)}{Environment.NewLine}{TextsIde.PleaseVerifyTheApplicationIsTrustedByTheServer}");

                }
                // Any other status code yields only the generic access-denied message for the URL.
                throw new ServiceResultException(TextsIde.AccessDeniedByServer.CurrentCultureFormat(url));
            }
        }

        private async Task<EndpointDescription> GetPreferredEndpointAsync(string url)
        {
            try
            {
                return await GetAvailableServerEndpointsAsync().ConfigureAwait(false);
            }
            catch (ServiceResultException ex)
            {
                // Builds a multi-line hint listing what to check, and keeps the discovery
                // exception as the inner exception.
                var messageBuilder = new StringBuilder();
                messageBuilder.Append(TextsIde.UnableToConnectTo.CurrentCultureFormat(url))
                    .AppendLine($"\t{TextsIde.VerifyThat}")
                    .AppendLine($"\t{TextsIde.UrlIsValid.CurrentCultureFormat(url)}")
                    .AppendLine($"\t{TextsIde.ServerIsConnectedAndRunning}");
                
                throw new ServiceResultException(messageBuilder.ToString(), ex);
            }
        }

        /// <summary>
        /// Runs the dialog through the WPF dispatcher because the message box must be shown on the
        /// UI thread. No is the default button, and the task yields true only when the user picks
        /// Yes.
        /// </summary>
        private Task<bool> CertificateValidator_CertificateValidation(X509Certificate2 certificate)
        {
            string message = $"{TextsIde.TrustOPCUAservercertificate}{Environment.NewLine}{Environment.NewLine}{TextsIde.Issuer}\t{Environment.NewLine}\t{certificate.Issuer}{Environment.NewLine}" +
                $"{TextsIde.PublicKey}\t{Environment.NewLine}\t{certificate.PublicKey.Oid.FriendlyName}\t{"KeySize:"}{certificate.PublicKey.Key.KeySize}\t{Environment.NewLine}" +
                $"{TextsIde.SignatureAlgorithm}\t{Environment.NewLine}\t{certificate.SignatureAlgorithm.FriendlyName}{Environment.NewLine}" +
                $"{TextsIde.Thumbprint}\t{Environment.NewLine}\t{certificate.Thumbprint}{Environment.NewLine}" +
                $"{TextsIde.ValidFrom}{string.Format("{0:F}", certificate.NotBefore)}{Environment.NewLine}" +
                $"{TextsIde.ValidTo}{string.Format("{0:F}", certificate.NotAfter)}";
            return System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                return iMessageBoxService.Value.Show(message, TextsIde.UntrustedOPCUAServer, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question,
                    PeldevioDialogResult.No, false) == PeldevioDialogResult.Yes;
            }).Task;
        }

        private void RemoveApplicationCertificateValidation()
        {
            // Nothing is attached when no application exists, for example on a first connect or
            // after a disconnect.
            if (application == null)
            {
                return;
            }

            application.ApplicationConfiguration.CertificateValidator.CertificateValidation -= CertificateValidator_CertificateValidation;
        }

        /// <summary>
        /// Only ever sets Accept to true; any other certificate keeps whatever outcome the
        /// validator itself decided.
        /// </summary>
        private void CertificateValidator_CertificateValidation(CertificateValidator sender, CertificateValidationEventArgs e)
        {
            if (IsAcceptedServerCertificate(e.Certificate))
            {
                e.Accept = true;
            }
        }

        private bool IsAcceptedServerCertificate(X509Certificate2 certificate)
        {
            // Read into a local once, so a concurrent disconnect clearing the field cannot change
            // the array mid-comparison.
            byte[] accepted = acceptedServerCertificate;
            if (certificate == null || accepted == null)
            {
                return false;
            }

            byte[] raw = certificate.RawData;
            // Different lengths reject the certificate immediately; for example, 1200 raw bytes
            // against 1180 accepted bytes returns false without entering the loop.
            if (raw == null || raw.Length == 0 || raw.Length != accepted.Length)
            {
                return false;
            }

            // Every byte of the encoded certificate must match, so any difference rejects it.
            for (int i = 0; i < raw.Length; i++)
            {
                if (raw[i] != accepted[i])
                {
                    return false;
                }
            }

            return true;
        }

        private async Task<DiscoveryClient> CreateDiscoveryClientAsync(EndpointConfiguration configuration, int operationTimeout, CancellationToken cancellationToken)
        {
            var discoveryClient = DiscoveryClient.CreateAsync(serverUri, configuration, application.ApplicationConfiguration, DiagnosticsMasks.None, cancellationToken);

            // Races client creation against a delay of operationTimeout ms, in addition to the
            // cancellation token, so a stalled connect fails after the timeout.
            var completedTask = await Task.WhenAny(discoveryClient, Task.Delay(operationTimeout)).ConfigureAwait(false);
            if (completedTask != discoveryClient)
            {
                // A client that finishes after the timeout would otherwise never be disposed; this
                // continuation disposes it once it completes successfully.
                discoveryClient.ContinueWith(task =>
                {
                    if (task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                    {
                        task.Result.Dispose();
                    }
                    else
                    {
                        _ = task.Exception;
                    }
                }, TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.NotOnFaulted);

                
                // Reported as BadTimeout, which GetPreferredEndpointAsync wraps in its user-facing
                // message.
                throw new ServiceResultException(StatusCodes.BadTimeout, TextsIde.UnableToConnectTo.CurrentCultureFormat(serverUri));
            }
            
            return await discoveryClient.ConfigureAwait(false);
        }

        private async Task<EndpointDescription> GetAvailableServerEndpointsAsync()
        {
            // 5000 ms is used consistently as the operation timeout, the cancellation deadline and
            // the creation race limit.
            var configuration = EndpointConfiguration.Create();
            configuration.OperationTimeout = 5000;

            using (var cts = new CancellationTokenSource(5000))
            using (var client = await CreateDiscoveryClientAsync(configuration, 5000, cts.Token).ConfigureAwait(false))
            {
                // Passes no profile filter, so all endpoints the server advertises go to the
                // selector.
                var endpoints = await client.GetEndpointsAsync(null, cts.Token).ConfigureAwait(false);
                return OpcUaEndpointSelector.SelectEndpoint(endpoints, serverUri, userIdentity, securityOptions);
            }
        }

        /// <summary>
        /// Static and rebuilt for each connect, so no configuration state survives between
        /// connections.
        /// </summary>
        private static ApplicationInstance CreateApplication() {
            var applicationConfig = new ApplicationInstance(TelemetryContext)
            {
                ApplicationType = ApplicationType.Client,
                DisableCertificateAutoCreation = false,
                ApplicationConfiguration = CreateApplicationConfiguration()
            };
            return applicationConfig;
        }

        /// <summary>
        /// Auto-accept is off in both the security configuration and the validator, so an untrusted
        /// server certificate raises the validation event instead of passing silently. Certificates
        /// are read from the current user's certificate stores, SHA-1-signed certificates are not
        /// rejected, and keys as short as 1024 bits are allowed.
        /// </summary>
        private static ApplicationConfiguration CreateApplicationConfiguration()
        {
            ApplicationConfiguration applicationConfiguration = new ApplicationConfiguration
            {
                ApplicationName = "iXDeveloper3-OPCUA-Client",
                TransportQuotas = new TransportQuotas
                {
                    OperationTimeout = 2000,
                    MaxMessageSize = 819200,
                    MaxArrayLength = 65535,
                    MaxStringLength = 65535,
                    MaxByteStringLength = 131072
                },
                ApplicationUri = "iXDeveloper3-OPCUA-Client",
                ApplicationType = ApplicationType.Client,
                SecurityConfiguration = new SecurityConfiguration
                {
                    ApplicationCertificate = new CertificateIdentifier
                    {
                        StoreType = "X509Store",
                        StorePath = "CurrentLocalUser\\My",
                        SubjectName = "CN=iXDeveloper3-OPCUA-Client, O=LXI Systems, DC=localhost",
                        CertificateTypeString = "RsaSha256"
                    },
                    TrustedPeerCertificates = new CertificateTrustList
                    {
                        StoreType = "X509Store",
                        StorePath = "CurrentLocalUser\\TrustedPeers"
                    },
                    AutoAcceptUntrustedCertificates = false,
                    RejectSHA1SignedCertificates = false,
                    MinimumCertificateKeySize = 1024,
                    SendCertificateChain = true,
                    AddAppCertToTrustedStore = false
                },
                ClientConfiguration = new ClientConfiguration
                {
                },
                CertificateValidator = new CertificateValidator(TelemetryContext)
                {
                    AutoAcceptUntrustedCertificates = false
                }
            };

            return applicationConfiguration;
        }

        public void Dispose()
        {
            // Blocks the calling thread until the asynchronous disconnect finishes.
            DisconnectAsync().GetAwaiter().GetResult();
        }
    }
}
