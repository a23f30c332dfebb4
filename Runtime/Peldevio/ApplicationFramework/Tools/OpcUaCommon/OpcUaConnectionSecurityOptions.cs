/*
 * Bundles the message security mode and the security policy a connection asks for.
 * OpcUaEndpointSelector requires an endpoint to match both, and a null policy matches only
 * endpoints whose policy URI maps to no known policy.
 */
using Peldevio.ApplicationFramework.Interfaces.OpcUaCommon;

namespace Peldevio.ApplicationFramework.Tools.OpcUaCommon
{
    public struct OpcUaConnectionSecurityOptions
    {
        public OpcUaConnectionSecurityOptions(OpcUaMessageSecurityMode opcUaMessageSecurityMode,
                                              OpcUaSecurityPolicy? opcUaSecurityPolicy)
        {
            OpcUaMessageSecurityMode = opcUaMessageSecurityMode;
            OpcUaSecurityPolicy = opcUaSecurityPolicy;
        }

        public OpcUaMessageSecurityMode OpcUaMessageSecurityMode { get; set; }
        public OpcUaSecurityPolicy? OpcUaSecurityPolicy { get; set; }
    }
}
