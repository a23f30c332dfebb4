/*
 * Turns an OPC UA security policy URI into the matching OpcUaSecurityPolicy value. It returns null
 * when the input is blank or when the remaining text names no member.
 */
using Peldevio.ApplicationFramework.Interfaces.OpcUaCommon;
using System;

namespace Peldevio.ApplicationFramework.Tools.OpcUaCommon
{
    public static class OpcUaSecurityPolicyMapper
    {
        private const string SecurityPolicyUriPrefix = "http://opcfoundation.org/UA/SecurityPolicy#";

        public static OpcUaSecurityPolicy? TryMap(string securityPolicyUri)
        {
            if (string.IsNullOrWhiteSpace(securityPolicyUri))
            {
                return null;
            }

            var normalizedValue = NormalizeSecurityPolicyUri(securityPolicyUri);

            // The remaining text is parsed as an enum name, ignoring case; for example,
            // ...#basic256sha256 maps to a member named Basic256Sha256. A numeric string also
            // parses, to that number cast to the enum.
            return Enum.TryParse<OpcUaSecurityPolicy>(normalizedValue.ToString(), ignoreCase: true, out var policy) ? policy : null;
        }

        private static ReadOnlySpan<char> NormalizeSecurityPolicyUri(string securityPolicyUri)
        {
            var span = securityPolicyUri.AsSpan().Trim();

            // The input is trimmed first and the prefix match ignores case; without the prefix,
            // the whole trimmed string is parsed.
            if (span.StartsWith(SecurityPolicyUriPrefix.AsSpan(), StringComparison.OrdinalIgnoreCase))
            {
                return span.Slice(SecurityPolicyUriPrefix.Length);
            }

            return span;
        }
    }
}
