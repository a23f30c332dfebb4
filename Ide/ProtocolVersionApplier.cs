/*
 * Stores a parsed protocol version on a TerminalInfo, then switches each of its properties marked
 * with RequiredProtocolVersionAttribute on or off by comparing the two versions.
 */
using System;
using System.Linq;
using Transfer.Communication;
using Transfer.Attributes;

internal static class ProtocolVersionApplier
{
    public static void ApplyProtocolVersion(TerminalInfo terminalInfo, string protocolVersion)
    {
        Version version = null;

        // Unparsable text, including null, leaves terminalInfo unchanged.
        if (!Version.TryParse(protocolVersion, out version))
            return;

        terminalInfo.ProtocolVersion = version;

        var terminalInfoType = terminalInfo.GetType();
        var t = terminalInfoType.GetProperties(System.Reflection.BindingFlags.Public |
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        foreach (var ti in t)
        {
            var rpv = ti.GetCustomAttributes(typeof(RequiredProtocolVersionAttribute), true).Cast<RequiredProtocolVersionAttribute>().FirstOrDefault();
            if (rpv == null)
                continue;

            // E.g. 2.1 against a required 2.0 sets true, and against 3.0 sets false; every marked
            // property must be a writable bool or SetValue throws.
            if (version < rpv.Version)
                ti.SetValue(terminalInfo, false, null);
            else
                ti.SetValue(terminalInfo, true ,null);

        }
    }
}
