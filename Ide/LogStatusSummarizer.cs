/*
 * Reduces the log statuses of all panels to one StatusSummary, and a warnings flag takes priority
 * over anything the panels report.
 */
using System.Collections.Generic;
using TransferGUI.Utilities.Enums;

internal static class LogStatusSummarizer
{
    public static StatusSummary Summarize(IEnumerable<TransferPanelState> panelStates, bool haveWarningsOccurred)
    {
        // Warnings win outright, so panelStates is not enumerated at all in that case.
        if (haveWarningsOccurred)
        {
            return StatusSummary.Warnings;
        }
        var successOccurred = false;
        var failureOccurred = false;
        foreach (TransferPanelState panelState in panelStates)
        {
            if (TransferEnumExtensions.GetStatusSummary(panelState.LogStatus) == StatusSummary.Success)
            {
                successOccurred = true;
            }
            if (TransferEnumExtensions.GetStatusSummary(panelState.LogStatus) == StatusSummary.Failures)
            {
                failureOccurred = true;
            }
            // Scanning stops once both outcomes have appeared, since later panels cannot change
            // the mixed result.
            if (failureOccurred && successOccurred)
            {
                return StatusSummary.SuccessAndFailuresWithoutWarnings;
            }
        }
        if (failureOccurred)
        {
            return StatusSummary.Failures;
        }
        if (successOccurred)
        {
            return StatusSummary.Success;
        }
        // Reached on an empty sequence or when no panel's status maps to Success or Failures.
        return StatusSummary.Unknown;
    }
}
