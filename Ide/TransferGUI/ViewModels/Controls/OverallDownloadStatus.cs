using ReduiX;
using System;
using System.Collections.Generic;
using System.Linq;
using TransferGUI.Resources;
using TransferGUI.Utilities.Enums;

namespace TransferGUI.ViewModels.Controls
{
    /// <summary>
    /// Represents the viewmodel which represents the state of an overall transfer.
    /// </summary>
    internal class OverallDownloadStatus : TransferStatusViewModel
    {
        /// <summary>
        /// Retry of a single device is hidden on the overall panel; failed devices are retried in
        /// bulk through RetryAllFailed instead.
        /// </summary>
        public OverallDownloadStatus(Action<ICollection<TransferPanelState>> retryDevice) : base(retryDevice)
        {
            IsRetryVisible = false;

            RetryAllFailed = new RelayCommand(RetryFailedDevices, null);
        }

        /// <summary>
        /// Retrieves the localized status text corresponding to the current overall transfer status.
        /// </summary>
        /// <param name="currentSummaryStatus">The specific summary status state used to determine the title message.</param>
        /// <returns>
        /// A <see cref="string"/> containing the appropriate localized resource, or <see cref="string.Empty"/> for unhandled states.
        /// </returns>
        protected override string GetStatusMessage(StatusSummary currentSummaryStatus) => currentSummaryStatus switch
        {
            StatusSummary.Success => TransferTexts.DownloadSummarySuccess,
            StatusSummary.Failure => TransferTexts.DownloadSummaryFailure,
            StatusSummary.Partial => TransferTexts.DownloadSummaryParital,
            _ => string.Empty
        };

        /// <summary>
        /// Marks every failed device as pending again and hands the failed devices over to the retry callback.
        /// </summary>
        /// <param name="obj">The command parameter, not used in the method body.</param>
        private void RetryFailedDevices(object? obj)
        {
            // Only devices whose status reduces to Failure are picked, so partial and pending
            // devices are left alone. The list is built once up front, so the status change
            // dispatched below cannot alter which devices are retried.
            var failedDevices = Devices
                                    .Where(x => TransferEnumExtensions.GetStatusSummary(x.LogStatus) == StatusSummary.Failure)
                                    .ToList();

            var ipAddresses = failedDevices.Select(x => x.Device.TerminalInfo.IpAddress).ToList();

            // Only entries currently in Failure move to Pending, so a device that changed state in
            // the meantime is not reset.
            Dispatch.Invoke(
                new StatusChangedAction()
                {
                    IpAddresses = ipAddresses,
                    OldStatusType = StatusSummary.Failure,
                    NewStatus = PanelTransferLogStatus.Pending
                });

            // The callback receives the same device list that was reset to Pending, and an empty
            // list is still handed over when nothing has failed.
            SummaryCallback.Invoke(failedDevices);
        }
    }
}
