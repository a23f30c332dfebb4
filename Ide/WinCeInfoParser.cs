/*
 * Adds target platform, runtime version and terminal type to the base parse; DownloadServerParser
 * builds on it.
 */
using System;
using Transfer.Communication;

internal class WinCeInfoParser : BaseInfoParser
{
    #region Public Methods

    public override TerminalInfo ParseTerminalInfo(string[] lines)
    {
        var terminalInfo = base.ParseTerminalInfo(lines);

        var platformString = ConfigParser.GetFieldValue(lines, "target_platform");
        // A missing platform defaults to WinCE, but a present value that is neither an enum name
        // nor a number throws.
        if (string.IsNullOrEmpty(platformString))
        {
            terminalInfo.TargetPlatform = PlatformIdentity.WinCE;
        }
        else
        {
            PlatformIdentity platform;
            if (!Enum.TryParse(platformString, out platform))
            {
                throw new Exception("Unknown target platform");
            }
            terminalInfo.TargetPlatform = platform;
        }

        terminalInfo.RTVersion = ConfigParser.GetFieldValue(lines, "Runtime_Version");
        // With a runtime version the type reads like "Konduktor 3.1 with Runtime 1.2"; otherwise
        // it is the bare Konduktor_Version value, possibly empty.
        if (!string.IsNullOrEmpty(terminalInfo.RTVersion))
        {
            terminalInfo.TerminalType = $"Konduktor {ConfigParser.GetFieldValue(lines, "Konduktor_Version")} with Runtime {terminalInfo.RTVersion}";
        }
        else
        {
            terminalInfo.TerminalType = ConfigParser.GetFieldValue(lines, "Konduktor_Version");
        }

        return terminalInfo;
    }

    #endregion
}
