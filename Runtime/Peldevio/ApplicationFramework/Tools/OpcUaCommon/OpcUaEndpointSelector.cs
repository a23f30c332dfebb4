/*
 * Picks, from a server's advertised endpoints, one that uses the server URI's scheme and matches
 * the requested security mode and policy. It then rewrites that endpoint's host and port to those
 * of the server URI. When nothing matches, null is returned.
 */
using Peldevio.ApplicationFramework.Interfaces.OpcUaCommon;
using Opc.Ua;
using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.OpcUaCommon
{
    public static class OpcUaEndpointSelector
    {
        public static EndpointDescription SelectEndpoint(EndpointDescriptionCollection endpoints, Uri serverUri, IUserIdentity userIdentity, OpcUaConnectionSecurityOptions securityOptions)
        {
            EndpointDescription selectedEndpoint = null;

            // Endpoints are sorted by ascending SecurityLevel and each match overwrites the
            // previous one, so the last match wins: matches at levels 1 and 3 yield the level 3
            // endpoint, and among equal levels the later one in the list wins.
            foreach (var endpoint in endpoints.Where(endpointItem => endpointItem.EndpointUrl.StartsWith(serverUri.Scheme, StringComparison.OrdinalIgnoreCase))
                                              .OrderBy(e => e.SecurityLevel)
                                              .ToList())
            {
                if (!OpcUaMessageSecurityModeComparer.AreEqual(endpoint.SecurityMode, securityOptions.OpcUaMessageSecurityMode))
                {
                    continue;
                }

                var selectedSecurityPolicy = OpcUaSecurityPolicyMapper.TryMap(endpoint.SecurityPolicyUri);
                var requestedSecurityPolicy = securityOptions.OpcUaSecurityPolicy;
                if (selectedSecurityPolicy != requestedSecurityPolicy)
                {
                    continue;
                }

                selectedEndpoint = endpoint;
            }

            if (selectedEndpoint == null)
            {
                return null;
            }

            var endpointUrl = Utils.ParseUri(selectedEndpoint.EndpointUrl);
            if (endpointUrl != null && endpointUrl.Scheme == serverUri.Scheme)
            {
                var builder = new UriBuilder(endpointUrl)
                {
                    Host = serverUri.DnsSafeHost,
                    Port = serverUri.Port
                };

                // This changes the endpoint object inside the caller's collection, not a copy.
                selectedEndpoint.EndpointUrl = builder.ToString();
            }

            return selectedEndpoint;
        }
    }
}
