/*
 * Holds the Basic128Rsa15 and Basic256 security policy URIs as a set of deprecated policies;
 * lookups must match the exact, case-sensitive string.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUaCommon
{
    public static class OPCUA_SecurityPolicies
    {
        public static readonly System.Collections.Generic.HashSet<string> DeprecatedPolicies =
            [
                Opc.Ua.SecurityPolicies.Basic128Rsa15,
                Opc.Ua.SecurityPolicies.Basic256,
            ];
    }
}
