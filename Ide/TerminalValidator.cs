/*
 * Decides whether a received terminal description fits the target terminal by checking, in order,
 * the PC/serial pairing, then the brand, then the hardware. The first check that fails reports one
 * failure message through progress and returns an Incompatible result with a reason text, and the
 * later checks are skipped. A Compatible result with no reason comes back only when all three
 * checks pass.
 */
using System;
using System.Linq;
using Transfer;
using Transfer.Communication;
using Transfer.Resources;
using Transfer.Validation.Transfer;

internal static class TerminalValidator
{
    internal static TerminalValidationResult ValidateTerminal(
        ITerminalInfoSubset fileResponseFileContent, string terminalBrandId, string terminalHardWareId, bool hasSerial, IProgress<TransferResult> progress)
    {
        var preliminaryCheck = TransferOnlyPreCheck(fileResponseFileContent, hasSerial, progress);
        return preliminaryCheck.Status != TerminalValidationStatus.Compatible ? preliminaryCheck : CheckTerminalProperties(fileResponseFileContent, terminalBrandId, terminalHardWareId, progress);
    }

    private static TerminalValidationResult TransferOnlyPreCheck(ITerminalInfoSubset fileResponseFileContent, bool hasSerial, IProgress<TransferResult> progress)
    {
        // Because && binds tighter than ||, this passes exactly when IsPc and hasSerial differ: a
        // PC description with no serial, or a non-PC description with a serial.
        if (fileResponseFileContent.IsPc && !hasSerial || !fileResponseFileContent.IsPc && hasSerial)
            return new TerminalValidationResult(TerminalValidationStatus.Compatible);

        progress.ReportProgress(TransferLibTexts.LocalizedText76, TransferStatus.Failure);

        return new TerminalValidationResult(TerminalValidationStatus.Incompatible, TransferLibTexts.LocalizedText79);
    }

    private static TerminalValidationResult CheckTerminalProperties(ITerminalInfoSubset fileResponseFileContent, string terminalBrandId, string terminalHardWareId,
        IProgress<TransferResult> progress)
    {
        if (!IsMatchTerminalBrand(fileResponseFileContent.TerminalBrandId, terminalBrandId))
        {
            progress.ReportProgress(TransferLibTexts.LocalizedText74, TransferStatus.Failure);
            return new TerminalValidationResult(TerminalValidationStatus.Incompatible, TransferLibTexts.LocalizedText77);
        }

        if (!IsMatchTerminalHardware(fileResponseFileContent.TerminalHardwareId, terminalHardWareId))
        {
            progress.ReportProgress(TransferLibTexts.LocalizedText75, TransferStatus.Failure);
            return new TerminalValidationResult(TerminalValidationStatus.Incompatible, TransferLibTexts.LocalizedText78);
        }

        return new TerminalValidationResult(TerminalValidationStatus.Compatible);
    }

    private static bool IsMatchTerminalBrand(string terminalSourceBrandId, string terminalDestinationBrandId)
    {
        // A null or empty brand on the file side never matches, even when the target brand is also
        // empty.
        if (string.IsNullOrEmpty(terminalSourceBrandId))
            return false;

        return terminalDestinationBrandId == terminalSourceBrandId;
    }

    private static bool IsMatchTerminalHardware(string connectedTerminalHardwareId, string terminalHardWareId)
    {
        bool Contains()
        {
            // The target id is a semicolon-separated list, and an entry must equal the other id
            // exactly, case included. For example, "A1;B2" matches "B2" but not "B" or "b2".
            return terminalHardWareId.Split(';').Any(e => e == connectedTerminalHardwareId);
        }

        if (string.IsNullOrEmpty(connectedTerminalHardwareId)) 
            return false;

        // Both ids must be non-empty to match, and this check also keeps Split in Contains from
        // running on null.
        if (string.IsNullOrEmpty(terminalHardWareId))
            return false;

        return Contains();
    }
}
