/*
 * Maps transfer enums to text shown to the user and to coarse status groups. Values not listed
 * fall back to their enum name for text and to StandBy for summaries, so an unlisted member still
 * maps to something instead of throwing.
 */
using TransferGUI.Resources;
using TransferGUI.Utilities.Enums;

static class TransferEnumExtensions
{
    /// <summary>
    /// The text comes from the TransferTexts resources, so wording and language follow those
    /// entries.
    /// </summary>
    public static string GetDisplayText(this PanelTransferLogStatus value)
    {
        return value switch
        {
            PanelTransferLogStatus.ReadyToTransfer => TransferTexts.ReadyToTransfer,
            PanelTransferLogStatus.Transferring => TransferTexts.Transferring,
            PanelTransferLogStatus.Successful => TransferTexts.Successful,
            PanelTransferLogStatus.Unsuccessful => TransferTexts.UnSuccessful,
            PanelTransferLogStatus.Verifying => TransferTexts.Verifying,
            PanelTransferLogStatus.VerificationFailed => TransferTexts.VerificationFailed,
            PanelTransferLogStatus.PasswordVerificationFailed => TransferTexts.WrongPassword,
            _ => value.ToString(),
        };
    }

    /// <summary>
    /// Transferring and Verifying both count as InProgress, and all three failure kinds collapse to
    /// Failed.
    /// </summary>
    public static StatusSummary GetStatusSummary(this PanelTransferLogStatus value)
    {
        return value switch
        {
            PanelTransferLogStatus.ReadyToTransfer => StatusSummary.StandBy,
            PanelTransferLogStatus.Transferring => StatusSummary.InProgress,
            PanelTransferLogStatus.Verifying => StatusSummary.InProgress,
            PanelTransferLogStatus.Successful => StatusSummary.Successful,
            PanelTransferLogStatus.Unsuccessful => StatusSummary.Failed,
            PanelTransferLogStatus.VerificationFailed => StatusSummary.Failed,
            PanelTransferLogStatus.PasswordVerificationFailed => StatusSummary.Failed,
            _ => StatusSummary.StandBy,
        };
    }

    /// <summary>
    /// Match gives an empty string. TrySelectTerminal only shows this text when the result is not
    /// Match.
    /// </summary>
    public static string GetDisplayText(this TargetComparisonResult value)
    {
        return value switch
        {
            TargetComparisonResult.Match => string.Empty,
            TargetComparisonResult.PlatformMismatch => TransferTexts.TargetComparisonResult_PlatformMismatch,
            TargetComparisonResult.VersionMismatch => TransferTexts.TargetComparisonResult_VersionMismatch,
            TargetComparisonResult.UnsupportedTerminal => TransferTexts.TargetComparisonResult_UnsupportedTerminal,
            _ => value.ToString(),
        };
    }
}
