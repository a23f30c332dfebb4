/*
 * Rewrites an OPC UA server configuration XML document in place, using the server component's
 * settings and the brand service. ModifyConfigurationFile is the single entry point. It fills the
 * application identity and data-log fields, and replaces the network interface entries with one
 * endpoint per IP address, each cloned from the Listeners element. It then sets which login token
 * is enabled and adds or removes the Basic256 user-identity policy. Every lookup starts from the
 * nested ApplicationConfiguration/ApplicationConfiguration element, and most use First or
 * Element(...).Value, so a missing expected element makes the call throw rather than be skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaServer;


namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    public class OpcUaServerConfigurationManager
    {
        const string OpcTcpProtocolPrefix = "opc.tcp://";
        const string NodeName = "[NodeName]";
        const string Url = "Url";
        const string StackUrl = "StackUrl";
        const string VbaEnableAnonymous = "EnableAnonymous";
        const string VbaEnableUserPw = "EnableUserPw";
        const string UaEndpoint = "UaEndpoint";
        const string UaEndpointTemplate = "UaEndpointTemplate";
        const string UserIdentityTokens = "UserIdentityTokens";
        const string ApplicationUri = "ApplicationUri";
        const string ManufacturerName = "ManufacturerName";
        const string ApplicationName = "ApplicationName";
        const string SoftwareVersion = "SoftwareVersion";
        const string BuildNumber = "BuildNumber";
        const string ServerUri = "ServerUri";
        const string ServerName = "ServerName";
        const string SecurityPolicy = "SecurityPolicy";
        const string Basic256SecurityPolicy = "http://opcfoundation.org/UA/SecurityPolicy#Basic256";

        readonly IOpcUaServerRootComponent opcUaServerRootComponent;
        readonly IBrandService brandService;

        public OpcUaServerConfigurationManager(IOpcUaServerRootComponent opcUaServerRootComponent, IBrandService brandService)
        {
            this.opcUaServerRootComponent = opcUaServerRootComponent;
            this.brandService = brandService;
        }

        IBrandService BrandService => brandService;

        /// <summary>
        /// Throws ArgumentNullException for a null document; otherwise edits it in place through
        /// four steps and returns nothing.
        /// </summary>
        public void ModifyConfigurationFile(XDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            UpdateApplicationInfo(document);
            UpdateDataLogging(document);
            UpdateNetworkInterfaces(document);
            UpdateAnonymousLogin(document);
        }

        void UpdateApplicationInfo(XDocument document)
        {
            var application = GetApplicationElement(document);

            application.Element(ApplicationUri).Value = CreateServerUri();
            application.Element(ManufacturerName).Value = BrandService.CompanyName;
            application.Element(ApplicationName).Value = BrandService.ProductName;
            application.Element(SoftwareVersion).Value = BrandService.Version;
            application.Element(BuildNumber).Value = BrandService.Build;
        }

        void UpdateDataLogging(XDocument document)
        {
            var application = GetApplicationElement(document);

            application.Element(ServerUri).Value = CreateDataServerUri();
            application.Element(ServerName).Value = CreateDataServerName();
        }

        void UpdateNetworkInterfaces(XDocument document)
        {
            // A null array throws at the loop; an empty one removes the old interfaces and adds no
            // endpoint.
            string[] ipAddresses = opcUaServerRootComponent.IPAddresses;
            int i = 0;
            // Holds the first Listeners element, which is the pattern copied for each endpoint and
            // stays in the document itself.
            var uaEndpointTemplate = GetListenersElement(document);
            // ToArray collects the matches before any Remove, so removing elements cannot disturb
            // the lazy Elements enumeration.
            var networkInterfaceElementsToRemove = GetNetworkInterfaceElements(document).ToArray();

            foreach (var element in networkInterfaceElementsToRemove)
            {
                element.Remove();
            }

            XElement newEndpoint = null;

            for (; i < ipAddresses.Length; ++i)
            {
                string hostName = ipAddresses[i];

                // The XElement copy constructor deep-copies the pattern, so the edits below never
                // touch the Listeners element.
                newEndpoint = new XElement(uaEndpointTemplate);
                newEndpoint.Name = "UaEndpoint";
                // The discovery URL always points at localhost on the same port, while TcpUaUrl
                // carries this iteration's address.
                SetEndpointUri(newEndpoint, "DiscoveryEndpointUrl", "localhost");
                SetEndpointUri(newEndpoint, "TcpUaUrl", hostName);
                UpdateEndpointSettings(newEndpoint);

                // Each copy is inserted directly after the pattern, so the endpoints end up in
                // reverse order: addresses [a, b] yield Listeners, b, a.
                uaEndpointTemplate.AddAfterSelf(newEndpoint);
            }
        }

        string CreateDataServerName()
        {
            return $@"urn:{BrandService.ProductName}";
        }

        string CreateServerUri()
        {
            return $@"http://{BrandService.CompanyName}.com/{BrandService.ProductName}/OPCTest";
        }

        string CreateDataServerUri()
        {
            return $@"http://{BrandService.CompanyName}/{BrandService.ProductName}/DataLog";
        }

        XElement GetApplicationElement(XDocument document)
        {
            // First throws InvalidOperationException when the document lacks the nested
            // ApplicationConfiguration pair.
            return document.Elements("ApplicationConfiguration").Elements("ApplicationConfiguration").First();
        }

        XElement GetListenersElement(XDocument document)
        {
            return GetApplicationElement(document).Elements("Listeners").First();
        }

        IEnumerable<XElement> GetNetworkInterfaceElements(XDocument document)
        {
            return GetApplicationElement(document).Elements("Networkinterface");
        }

        string CreateTcpProtocolEndpoint(string hostName)
        {
            return $@"{OpcTcpProtocolPrefix}{hostName}:{opcUaServerRootComponent.Port}";
        }

        void SetEndpointUri(XElement endpoint, string elementName, string hostName)
        {
            endpoint.Element(elementName).Value = CreateTcpProtocolEndpoint(hostName);
        }

        void UpdateEndpointSettings(XElement endpoint)
        {
            // Inside the copied endpoint, the first UaServer/UaEndpoint/UaEndpointTemplate value
            // is set to the company name.
            endpoint.Elements("UaServer").Elements(UaEndpoint).Elements(UaEndpointTemplate).First().Value = BrandService.CompanyName;

            ReplaceCommonApplicationDataPath(endpoint, "TrustedCertificateStore");
            ReplaceCommonApplicationDataPath(endpoint, "IssuerCertificateStore");
            ReplaceCommonApplicationDataPath(endpoint, "RejectedCertificateStore");
            ReplaceCommonApplicationDataPath(endpoint, "ApplicationCertificateStore");
            ReplaceCommonApplicationDataPath(endpoint, "TraceFile");
        }

        void ReplaceCommonApplicationDataPath(XElement endpoint, string elementName)
        {
            var pathElement = endpoint.Elements("UaServer").Elements("Paths").Elements(elementName).First();

            // Substitutes the "[CommonApplicationData]" placeholder in the copy's path; a value
            // without the placeholder is left unchanged.
            pathElement.Value = pathElement.Value.Replace("[CommonApplicationData]", GlobalsBase.Environment.Application.CommonApplicationData);
        }

        void UpdateAnonymousLogin(XDocument document)
        {
            var userIdentityTokens = GetUserIdentityTokenElements(document);

            SetUserIdentityTokenEnabled(userIdentityTokens, VbaEnableAnonymous, opcUaServerRootComponent.AllowAnonymousLogin);
            // The two tokens are always set opposite to each other, so exactly one login mode is
            // enabled.
            SetUserIdentityTokenEnabled(userIdentityTokens, VbaEnableUserPw, !opcUaServerRootComponent.AllowAnonymousLogin);

            UpdateAllowedSecurityPolicies(document, userIdentityTokens);
        }

        void SetUserIdentityTokenEnabled(IEnumerable<XElement> userIdentityTokens, string tokenName, bool isEnabled)
        {
            // Writes "true" or "false" in lower case into the first element of that name found
            // across all token groups.
            userIdentityTokens.Elements(tokenName).First().Value = isEnabled.ToString().ToLower();
        }

        void UpdateAllowedSecurityPolicies(XDocument document, IEnumerable<XElement> userIdentityTokens)
        {
            var policy = new XElement(SecurityPolicy, Basic256SecurityPolicy);
            // Only the first UserIdentityTokens element is searched, at any depth, for a
            // SecurityPolicy holding the Basic256 URI.
            bool isPolicyPresent = userIdentityTokens.First().Descendants()
                .Any(element => element.Name.Equals(policy.Name) && element.Value.Equals(policy.Value));

            // When the token already lists Basic256, it is taken out of the allowed policies;
            // otherwise it is added there.
            if (isPolicyPresent)
            {
                RemovePolicyFromAllowedSecurityPolicies(document);
            }
            else
            {
                AddPolicyToAllowedSecurityPolicies(document, policy);
            }
        }

        void AddPolicyToAllowedSecurityPolicies(XDocument document, XElement policy)
        {
            // The null-conditional call makes this a no-op when AllowedUserIdentityPolicies is
            // absent.
            GetApplicationElement(document).Element("AllowedUserIdentityPolicies")?.Add(policy);
        }

        void RemovePolicyFromAllowedSecurityPolicies(XDocument document)
        {
            // Removes every SecurityPolicy entry equal to the Basic256 URI, including duplicates.
            GetApplicationElement(document).Element("AllowedUserIdentityPolicies").Elements("SecurityPolicy")
                .Where(element => element.Value == Basic256SecurityPolicy).Remove();
        }

        IEnumerable<XElement> GetUserIdentityTokenElements(XDocument document)
        {
            return GetApplicationElement(document).Elements(UserIdentityTokens);
        }
    }
}
