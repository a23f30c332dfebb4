/*
 * Mirrors a TransferInProgressState into bindable properties and a list of per-panel rows, one
 * PanelTransferStatus per distinct IP address. Each Update call reconciles the rows with the
 * state's devices, copies the timeout flag and the device collection, summarizes the status
 * through LogStatusSummarizer and asks the virtual GetStatusMessage for its text. Rows are created
 * with Dispatch and RetryOnIpAddress, so a retry from a row looks up that IP in the current
 * Devices and hands it, as a one-item list, to the callback given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TransferGUI.Resources;
using TransferGUI.Utilities.Enums;
using TransferGUI.ViewModels.Controls;

internal class TransferStatusViewModel : ReduxViewModelBase<TransferInProgressState>
{
    private const short LineLength = 108;

    private StatusSummary _status;
    private string _statusMessage;
    private System.Windows.Input.ICommand _retryAllFailed;
    private bool _isRetryVisible;
    private bool _shouldDisableTimeout;
    private readonly ObservableCollection<PanelTransferStatus> _panelTransfers = new ObservableCollection<PanelTransferStatus>();
    private readonly Action<ICollection<TransferPanelState>> _summaryCallback;
    private ICollection<TransferPanelState> _devices;

    /// <summary>
    /// The callback is optional and stored as given; RetryOnIpAddress invokes it directly.
    /// </summary>
    protected TransferStatusViewModel(Action<ICollection<TransferPanelState>> summaryCallback = null)
    {
        _summaryCallback = summaryCallback;
    }

    public StatusSummary Status
    {
        get => _status;
        set
        {
            // Returning on an unchanged value keeps repeated Update calls from raising redundant
            // change notifications; the other setters use the same guard.
            if (_status == value)
            {
                return;
            }

            _status = value;
            RaisePropertyChanged(StringTable.Lookup(36620));
        }
    }

    public string StatusMessage
    {
        get => _statusMessage;
        set
        {
            if (string.Equals(_statusMessage, value, StringComparison.Ordinal))
            {
                return;
            }

            _statusMessage = value;
            RaisePropertyChanged(StringTable.Lookup(36661));
        }
    }

    public System.Windows.Input.ICommand RetryAllFailed
    {
        get => _retryAllFailed;
        set
        {
            if (Equals(_retryAllFailed, value))
            {
                return;
            }

            _retryAllFailed = value;
            RaisePropertyChanged(StringTable.Lookup(36643));
        }
    }

    public bool IsRetryVisible
    {
        get => _isRetryVisible;
        set
        {
            if (_isRetryVisible == value)
            {
                return;
            }

            _isRetryVisible = value;
            RaisePropertyChanged(StringTable.Lookup(36688));
        }
    }

    public bool ShouldDisableTimeout
    {
        get => _shouldDisableTimeout;
        set
        {
            if (_shouldDisableTimeout == value)
            {
                return;
            }

            _shouldDisableTimeout = value;
            RaisePropertyChanged(StringTable.Lookup(36673));
        }
    }

    /// <summary>
    /// Computed on each read from the resource text and LineLength, so no field caches it.
    /// </summary>
    public string DoNotDisconnectWarning => StringExtensions.InsertLineBreakAfter(TransferTexts.DoNotDisconnectWarning, LineLength);
    public string InfoDisabledTimeout => StringExtensions.InsertLineBreakAfter(TransferTexts.InfoDisabledTimeout, LineLength);
    public ObservableCollection<PanelTransferStatus> PanelTransfers => _panelTransfers;
    protected Action<ICollection<TransferPanelState>> SummaryCallback => _summaryCallback;
    protected ICollection<TransferPanelState> Devices
    {
        get => _devices;
        private set
        {
            if (Equals(_devices, value))
            {
                return;
            }

            _devices = value;
            RaisePropertyChanged(StringTable.Lookup(36724));
        }
    }

    /// <summary>
    /// UpdateDevices runs before Devices is replaced, and Status is set before StatusMessage
    /// because the message is derived from the new Status.
    /// </summary>
    protected override void Update(TransferInProgressState state)
    {
        UpdateDevices(state.DevicesInTransfer);
        ShouldDisableTimeout = state.ShouldDisableTimeout;
        Devices = state.DevicesInTransfer;
        Status = LogStatusSummarizer.Summarize(state.DevicesInTransfer, state.IsActionInProgress);
        StatusMessage = GetStatusMessage(Status);
    }

    private void UpdateDevices(IEnumerable<TransferPanelState> devices)
    {
        // This query is deferred, so it is evaluated only in the last loop, after removals and
        // additions, and then also matches rows added in this same call.
        var oldPanelTransfers = PanelTransfers.Where(panelTransfer => devices.Any(device => device.Device.TerminalInfo.IpAddress == panelTransfer.IpAddress));
        // ToArray takes a snapshot so that rows can be removed from PanelTransfers without
        // changing the collection being enumerated.
        var removableTransfers = PanelTransfers.Where(panelTransfer => !devices.Any(device => device.Device.TerminalInfo.IpAddress == panelTransfer.IpAddress)).ToArray();
        // Also deferred: while the add loop runs, the All check sees rows just added, so if two
        // devices share an IP address, only the first gets a row.
        var newTransfers = devices.Where(device => PanelTransfers.All(p => p.IpAddress != device.Device.TerminalInfo.IpAddress));

        foreach (var panelTransfer in removableTransfers)
        {
            PanelTransfers.Remove(panelTransfer);
        }

        foreach (var panelTransfer in CreatePanelTransferStatus(newTransfers))
        {
            PanelTransfers.Add(panelTransfer);
        }

        foreach (var panelTransfer in oldPanelTransfers)
        {
            // First finds the first device with the row's IP address; the row was matched against
            // these devices, so one exists.
            var device = devices.First(d => d.Device.TerminalInfo.IpAddress == panelTransfer.IpAddress);
            panelTransfer.SyncLogEntries(MapLogItemsToLogEntries(device));
            UpdateTransferProperties(device, panelTransfer);
        }
    }

    /// <summary>
    /// The Select is lazy; each row is built only when the caller enumerates it, with the log path,
    /// log entries and IP address set before the shared property copy.
    /// </summary>
    private IEnumerable<PanelTransferStatus> CreatePanelTransferStatus(IEnumerable<TransferPanelState> devices)
    {
        return devices.Select(
            device =>
            {
                var transfer = new PanelTransferStatus(
                    Dispatch,
                    RetryOnIpAddress);

                transfer.LogFilePath = device.LogFilePath;
                transfer.SyncLogEntries(MapLogItemsToLogEntries(device));
                transfer.IpAddress = device.Device.TerminalInfo.IpAddress;
                UpdateTransferProperties(device, transfer);

                return transfer;
            });
    }

    /// <summary>
    /// Copies each log item's timestamp, message and type into a new LogEntry, lazily and in the
    /// original order.
    /// </summary>
    private static IEnumerable<LogEntry> MapLogItemsToLogEntries(TransferPanelState device)
    {
        return device.LogItems.Select(
            item => new LogEntry
            {
                TimeStamp = item.TimeStamp,
                Message = item.Message,
                LogItemType = item.LogItemType
            });
    }

    /// <summary>
    /// Shared by new and existing rows, so both end up with the same field values; LogFilePath is
    /// assigned here too, after CreatePanelTransferStatus has already set it.
    /// </summary>
    private static void UpdateTransferProperties(TransferPanelState device, PanelTransferStatus panelTransfer)
    {
        panelTransfer.ShowLog = device.ShowLog;
        panelTransfer.LogStatus = device.LogStatus;
        panelTransfer.FirstLogItemExceptionIndex = device.FirstLogItemExceptionIndex;
        panelTransfer.TerminalType = device.Device.TerminalInfo.TerminalType;
        panelTransfer.ProgressPercentage = device.Device.ProgressPercentage;
        panelTransfer.LogFilePath = device.LogFilePath;
        panelTransfer.Project = device.Device.TerminalInfo.Project;
    }

    /// <summary>
    /// Subclasses override this to supply summary text; the base gives an empty string for every
    /// status.
    /// </summary>
    protected virtual string GetStatusMessage(StatusSummary status) { return string.Empty; }
    private void RetryOnIpAddress(string ipAddress)
    {
        // Looks up the first device in the latest Devices with this IP address and passes just
        // that device, wrapped in a new list, to the summary callback.
        SummaryCallback(new List<TransferPanelState> { Devices.First(device => device.Device.TerminalInfo.IpAddress == ipAddress) });
    }
}
