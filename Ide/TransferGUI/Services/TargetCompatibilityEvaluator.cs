using System;
using Transfer.Communication;
using TransferGUI.Utilities.Enums;

namespace TransferGUI.Services
{
    /// <summary>
    /// Compares a discovered terminal with the project's target as the transfer settings give it.
    /// </summary>
    internal class TargetCompatibilityEvaluator
    {
        /// <summary>
        /// A terminal that names no type is unsupported; a Windows CE terminal for a project that is
        /// not for Windows CE (or the other way round) is on another platform; a runtime whose major
        /// and minor version differ from the project's (DTVersion) is another version.
        /// </summary>
        public TargetComparisonResult EvaluateTarget(ITerminalInfo info)
        {
            if (string.IsNullOrEmpty(info?.TerminalType))
                return TargetComparisonResult.UnsupportedTerminal;

            TransferSettingsService settings = ServiceLocator.GetService<TransferSettingsService>();
            if (settings == null)
                return TargetComparisonResult.Match;

            if ((info.TargetPlatform == PlatformIdentity.WinCE) != settings.IsTargetWindowsCe)
                return TargetComparisonResult.PlatformMismatch;

            if (settings.DTVersion != null && Version.TryParse(info.RTVersion, out Version runtimeVersion) &&
                (runtimeVersion.Major != settings.DTVersion.Major || runtimeVersion.Minor != settings.DTVersion.Minor))
                return TargetComparisonResult.VersionMismatch;

            return TargetComparisonResult.Match;
        }
    }
}
