/*
 * Maintains the list of per-device transfer panel states, returning a new list for each action
 * handled. Reduce picks a helper by the action's type. Most helpers find a panel by its device's
 * terminal IP address and pass it to ListCloneExtensions.ReplaceFirstMatchTransfer with a lambda
 * that changes it. A selection change rebuilds the list from the selected devices. Completion
 * paths add a closing log item, set progress to 100 and save the log through ILoggerService,
 * storing the returned path. The current transfer type and project name come from
 * TransferSettingsService, fetched through ServiceLocator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReduiX;
using Transfer;
using Transfer.Communication;
using TransferGUI.Interfaces;
using TransferGUI.Models;
using TransferGUI.Resources;
using TransferGUI.Services;
using TransferGUI.Utilities.Enums;

internal class DeviceLogReducer : Reducer<List<TransferPanelState>>
{
    /// <summary>
    /// Each case forwards the action's fields to one overload of the helpers below. Only the
    /// default case guards against a null oldState, returning an empty list so the state is never
    /// left null for an unrecognised action.
    /// </summary>
    protected override List<TransferPanelState> Reduce(List<TransferPanelState> oldState, ReduxAction action)
    {
        switch (action)
        {
            case SelectedDevicesChangedAction setSelectedTargetsAction:
                return UpdatePanelStates(oldState, setSelectedTargetsAction.SelectedDevices);

            case VerificationStartedAction setTransferStatusAction:
                return UpdatePanelStates(
                    oldState, 
                    setTransferStatusAction.IpAddress, 
                    setTransferStatusAction.Result,
                    setTransferStatusAction.IsVerifying
                );

            case LogVisibilityChangedAction updateShowLogStatusAction:
                return UpdatePanelLogVisibility(
                    oldState, 
                    updateShowLogStatusAction.IpAddress,
                    updateShowLogStatusAction.IsLogVisible
                );

            // Drops every panel, together with its log, status and log file path.
            case ClearAllAction _:
                return new List<TransferPanelState>();

            case VerificationResultAction updateVerifyProjectVersionStatusAction:
                return UpdatePanelStates(
                    oldState,
                    updateVerifyProjectVersionStatusAction.IpAddress,
                    updateVerifyProjectVersionStatusAction.VerifyProjectVersionsResult
                );

            // The caller supplies the final panel status here, while the success flag only picks
            // the closing message and whether the project name is updated.
            case TransferLogStatusAction finishAction:
                return UpdatePanelStates(
                    oldState,
                    finishAction.IpAddress,
                    finishAction.IsSuccess,
                    finishAction.Status
                );

            // Same path as TransferLogStatusAction, except the status is derived from IsSuccess
            // alone.
            case TransferCompletedAction updatePanelStateAction:
                return UpdatePanelStates(
                    oldState,
                    updatePanelStateAction.IpAddress,
                    updatePanelStateAction.IsSuccess
                );

            // Resets a group of panels, selected by IP and by the summary of their current status.
            case StatusChangedAction failLogItemsPanelStates:
                return UpdatePanelStates(
                    oldState,
                    failLogItemsPanelStates.IpAddresses,
                    failLogItemsPanelStates.OldStatusType,
                    failLogItemsPanelStates.NewStatus
                );

            case IpIndexAction failSourceCodePanelState:
                return UpdatePanelStates(
                    oldState,
                    failSourceCodePanelState.IpAddress,
                    failSourceCodePanelState.Index
                );

            default:
                return oldState ?? new List<TransferPanelState>();
        }
    }

    /// <summary>
    /// The result follows the order of SelectedDevices and holds one panel per entry. Panels whose
    /// device is no longer selected are dropped, while reused panels keep their log and status. For
    /// example, old [A, B] and selection [B, C] give [B (existing), C (new)]. Matching searches
    /// oldState, not the list being built, so a device listed twice yields two entries.
    /// </summary>
    private static List<TransferPanelState> UpdatePanelStates(List<TransferPanelState> oldState, 
        IEnumerable<DeviceEntry> SelectedDevices)
    {
        var panels = new List<TransferPanelState>();

        foreach (var selectedDevice in SelectedDevices)
        {
            var panel = oldState.FirstOrDefault(matchingPanel =>
                matchingPanel.Device.Equals(selectedDevice));

            if (panel is null)
            {
                // A new panel starts with an empty log, the initial Transfer status and its log
                // hidden.
                panel = new TransferPanelState()
                {
                    Device = (DeviceEntry)selectedDevice.Clone(),
                    LogItems = new List<LogItem>(),
                    LogStatus = PanelTransferLogStatus.Transfer,
                    ShowLog = false
                };

                panels.Add(panel);

                continue;
            }

            panels.Add(panel);
        }

        return panels;
    }

    /// <summary>
    /// Maps true to VerifySuccess and false to VerifyFail, then runs the shared completion logic.
    /// </summary>
    private static List<TransferPanelState> UpdatePanelStates(List<TransferPanelState> oldState, 
        string ipAddress, bool isSuccess)
    {
        var status = isSuccess ? 
            PanelTransferLogStatus.VerifySuccess : 
            PanelTransferLogStatus.VerifyFail;

        return UpdatePanelStates(oldState, ipAddress, isSuccess, status);
    }

    /// <summary>
    /// The order matters: the closing log item is appended before CreateLogFile, so the saved file
    /// ends with the result message. Progress is forced to 100 whether the transfer succeeded or
    /// failed.
    /// </summary>
    private static List<TransferPanelState> UpdatePanelStates(List<TransferPanelState> oldState,
        string ipAddress, bool isSuccess, PanelTransferLogStatus status)
    {
        return ListCloneExtensions.ReplaceFirstMatchTransfer(oldState,
                foundPanelState => foundPanelState.Device.TerminalInfo.IpAddress == ipAddress,
                foundPanelState =>
                {
                    foundPanelState.LogItems.Add(CreateLogItem(isSuccess));

                    foundPanelState.Device.ProgressPercentage = 100;

                    if (isSuccess)
                    {
                        // Only a successful DownloadProject copies the settings' project name onto
                        // the terminal, so the panel shows the project now on the device.
                        var ts = ServiceLocator.GetService<TransferSettingsService>();

                        var isDownload = ts.TransferType is TransferType.DownloadProject;

                        if (isDownload)
                        {
                            foundPanelState.Device.TerminalInfo.Project = ts.ProjectName;
                        }
                    }

                    foundPanelState.LogStatus = status;

                    // Saves the whole log for this device and keeps the path SaveToFile returns.
                    // The transfer type is read again from the settings service.
                    foundPanelState.LogFilePath = CreateLogFile(
                        foundPanelState.LogItems, 
                        ipAddress,
                        foundPanelState.Device.TerminalInfo.TerminalType,
                        ServiceLocator.GetService<TransferSettingsService>().TransferType
                    );

                    return foundPanelState;
                }).ToList();
    }

    /// <summary>
    /// Handles progress and message updates while a transfer or verification runs.
    /// </summary>
    private static List<TransferPanelState> UpdatePanelStates(List<TransferPanelState> oldState, 
        string ipAddress,
        TransferResult transferResult, 
        bool isVerifying)
    {
        return ListCloneExtensions.ReplaceFirstMatchTransfer(oldState,
                foundPanelState => foundPanelState.Device.TerminalInfo.IpAddress == ipAddress,
                foundPanelState =>
                {
                    // Progress is copied only while InProgress, so a final result does not
                    // overwrite the percentage.
                    if (transferResult.Status == TransferStatus.InProgress)
                    {
                        foundPanelState.Device.ProgressPercentage = transferResult.ProgressPercentage;
                    }

                    // The status leaves Transfer once, becoming Verifying or Transferring. Later
                    // calls leave it alone even if isVerifying differs.
                    if (foundPanelState.LogStatus == PanelTransferLogStatus.Transfer)
                    {
                        foundPanelState.LogStatus = isVerifying ?
                            PanelTransferLogStatus.Verifying :
                            PanelTransferLogStatus.Transferring;
                    }

                    // A null or empty message updates progress and status without adding a log
                    // item.
                    if (!string.IsNullOrEmpty(transferResult.Message))
                    {
                        foundPanelState.LogItems.Add(CreateLogItem(transferResult));
                    }

                    return foundPanelState;
                }).ToList();
    }

    /// <summary>
    /// Changes only ShowLog on the panel whose terminal IP matches; the log and status are
    /// untouched.
    /// </summary>
    private static List<TransferPanelState> UpdatePanelLogVisibility(List<TransferPanelState> oldState,
        string ipAddress, 
        bool isLogVisible)
    {
        return ListCloneExtensions.ReplaceFirstMatchTransfer(oldState,
                foundPanelState => foundPanelState.Device.TerminalInfo.IpAddress == ipAddress,
                foundPanelState =>
                {
                    foundPanelState.ShowLog = isLogVisible;

                    return foundPanelState;
                }).ToList();
    }

    /// <summary>
    /// Stores the given index as the panel's FirstLogItemExceptionIndex. The status-change reset
    /// sets it back to -1.
    /// </summary>
    private static List<TransferPanelState> UpdatePanelStates(List<TransferPanelState> oldState,
        string ipAddress,
        int index)
    {
        return ListCloneExtensions.ReplaceFirstMatchTransfer(oldState,
                foundPanelState => foundPanelState.Device.TerminalInfo.IpAddress == ipAddress,
                foundPanelState =>
                {
                    foundPanelState.FirstLogItemExceptionIndex = index;

                    return foundPanelState;
                }).ToList();
    }

    /// <summary>
    /// Handles the outcome of a project version check. Success becomes VerifySuccess. Failed and
    /// every other value, such as Disconnected, become VerifyFail. The log is saved under
    /// VerifyProjectVersions, whatever transfer type the settings hold.
    /// </summary>
    private static List<TransferPanelState> UpdatePanelStates(List<TransferPanelState> oldState, string ipAddress,
        VerifyProjectVersionsResult verifyProjectVersionsResult)
    {
        return ListCloneExtensions.ReplaceFirstMatchTransfer(oldState,
                foundPanelState => foundPanelState.Device.TerminalInfo.IpAddress == ipAddress,
                foundPanelState =>
                {
                    foundPanelState.Device.ProgressPercentage = 100;

                    switch (verifyProjectVersionsResult)
                    {
                        case VerifyProjectVersionsResult.Success:
                            foundPanelState.LogStatus = PanelTransferLogStatus.VerifySuccess;
                            break;
                        case VerifyProjectVersionsResult.Failed:
                            foundPanelState.LogStatus = PanelTransferLogStatus.VerifyFail;
                            break;
                        default:
                            foundPanelState.LogStatus = PanelTransferLogStatus.VerifyFail;
                            break;
                    }

                    foundPanelState.LogItems.Add(CreateLogItem(verifyProjectVersionsResult));

                    foundPanelState.LogFilePath = CreateLogFile(
                        foundPanelState.LogItems,
                        ipAddress,
                        foundPanelState.Device.TerminalInfo.TerminalType,
                        TransferType.VerifyProjectVersions
                    );

                    return foundPanelState;
                }).ToList();
    }

    /// <summary>
    /// Each IP address is applied in turn, and each pass works on the list returned by the previous
    /// one.
    /// </summary>
    private static List<TransferPanelState> UpdatePanelStates(List<TransferPanelState> oldState,
        IEnumerable<string> DeviceIpAddresses, StatusSummary oldStatusType, PanelTransferLogStatus newStatus)
    {
        foreach (var ipAddress in DeviceIpAddresses)
        {
            // A panel is reset only if its IP matches and GetStatusSummary of its current
            // LogStatus equals oldStatusType. Panels in any other summary are left untouched.
            oldState = ListCloneExtensions.ReplaceFirstMatchTransfer(oldState,
                    foundPanelState =>
                        foundPanelState.Device.TerminalInfo.IpAddress == ipAddress && 
                        TransferEnumExtensions.GetStatusSummary(foundPanelState.LogStatus) == oldStatusType,
                    foundPanelState =>
                    {
                        // Clears the log, sets the new status and resets the exception index to
                        // -1, so the panel starts again with no log history.
                        foundPanelState.LogItems = new List<LogItem>();

                        foundPanelState.LogStatus = newStatus;

                        foundPanelState.FirstLogItemExceptionIndex = -1;

                        return foundPanelState;
                    }).ToList();
        }

        return oldState;
    }

    /// <summary>
    /// The item is stamped with local time, and the transfer status doubles as the log item's type.
    /// </summary>
    private static LogItem CreateLogItem(TransferResult transferResult)
    {
        return new LogItem
        {
            TimeStamp = DateTime.Now,
            Message = transferResult.Message,
            LogItemType = transferResult.Status
        };
    }

    /// <summary>
    /// Converts the verification outcome into a message and a status, then reuses the
    /// TransferResult-based factory. A value outside the three cases leaves the TransferResult as
    /// newly constructed.
    /// </summary>
    private static LogItem CreateLogItem(VerifyProjectVersionsResult verifyProjectVersionsResult)
    {
        var transferResult = new TransferResult();

        switch (verifyProjectVersionsResult)
        {
            case VerifyProjectVersionsResult.Success:
                transferResult.Message = TransferTexts.VerifySuccessMessage;

                transferResult.Status = TransferStatus.Success;

                break;
            case VerifyProjectVersionsResult.Failed:
                transferResult.Message = TransferTexts.VerifyFailedMessage;

                transferResult.Status = TransferStatus.Failure;

                break;
            case VerifyProjectVersionsResult.Disconnected:
                transferResult.Message = TransferTexts.DisconnectedTarget_LogMessage;

                transferResult.Status = TransferStatus.Failure;

                break;
        }

        return CreateLogItem(transferResult);
    }

    /// <summary>
    /// Builds the closing entry of a transfer: the message depends on the transfer type in the
    /// settings, and the status is Success or Failure.
    /// </summary>
    private static LogItem CreateLogItem(bool isSuccess)
    {
        var transferResult = new TransferResult()
        {
            Message = GetEndMessage(isSuccess),

            Status = isSuccess ? TransferStatus.Success : TransferStatus.Failure
        };

        return CreateLogItem(transferResult);
    }

    /// <summary>
    /// Picks the success or failure text for DownloadProject, UploadProject or UploadDatabase. Any
    /// other transfer type gets a fixed fallback text instead.
    /// </summary>
    private static string GetEndMessage(bool isSuccess)
    {
        var ts = ServiceLocator.GetService<TransferSettingsService>();

        var message = string.Empty;

        switch (ts.TransferType)
        {
            case TransferType.DownloadProject:
                message = isSuccess ? 
                    TransferTexts.DownloadSuccessMessage : 
                    TransferTexts.DownloadFailureMessage;

                break;
            case TransferType.UploadProject:
                message = isSuccess ? 
                    TransferTexts.UploadSuccessMessage : 
                    TransferTexts.UploadFailureMessage;

                break;
            case TransferType.UploadDatabase:
                message = isSuccess ?
                    TransferTexts.DatabaseUploadSuccessMessage :
                    TransferTexts.DatabaseUploadFailureMessage;
                break;
            default:
                message = "Unhandled transfer type.";
                break;
        }

        return message;
    }

    /// <summary>
    /// Hands the log items to ILoggerService.SaveToFile along with the IP, terminal type and
    /// transfer type. The returned value becomes the panel's LogFilePath.
    /// </summary>
    private static string CreateLogFile(IEnumerable<LogItem> logItems, string ipAddress, string terminalType,
        TransferType transferType)
    {
        return ServiceLocator.GetService<ILoggerService>()
            .SaveToFile(logItems, ipAddress, terminalType, transferType);
    }
}
