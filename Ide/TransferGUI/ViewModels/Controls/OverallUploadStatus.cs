/*
 * Maps the overall upload summary to a success or failure text from TransferTexts; any other
 * summary value, and any summary not listed, gives an empty message.
 */
using TransferGUI.Resources;
using TransferGUI.Utilities.Enums;

namespace TransferGUI.ViewModels.Controls
{
    internal class OverallUploadStatus : TransferStatusViewModel
    {
        protected override string GetStatusMessage(StatusSummary status)
        {
            // Base class calls this after recomputing Status, so this text becomes StatusMessage.
            switch (status)
            {
                case StatusSummary.Success: return TransferTexts.UploadSummarySuccess;
                case StatusSummary.Failure: return TransferTexts.UploadSummaryFailure;
                default: return string.Empty;
            }
        }
    }
}
