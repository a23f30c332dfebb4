/*
 * Declares read-only snapshots of UI state, with several classes repeating the same fields in
 * different combinations. The fields are readonly and no class declares a constructor, so nothing
 * shown here sets them. The list fields still allow their contents to change even though the
 * references are fixed. DeviceFilterState is the slice TerminalSelector reads from TransferStore
 * to find the first selected device.
 */
using System.Collections.Generic;
using TransferGUI.Utilities.Enums;

internal class TransferOptionsState
{
    public readonly List<DeviceEntry> SelectedDevices;
    public readonly bool ShouldCopyProjectToMemoryCard;
    /// <summary>
    /// IsPasswordProtected and IsAdvancedSectionVisible appear only in this class.
    /// </summary>
    public readonly bool IsPasswordProtected;
    public readonly bool ShouldDownloadSourceCode;
    public readonly bool IsIpAddressManuallyEntered;
    public readonly string IpAddress;
    public readonly bool ShouldDisableTimeout;
    public readonly string Password;
    public readonly bool IsAdvancedSectionVisible;
}

internal class TransferProgressState
{
    public readonly TransferSteps CurrentTransferStep;
    public readonly List<DeviceEntry> SelectedDevices;
    public readonly bool IsActionInProgress;
    public readonly List<TransferPanelState> DevicesInTransfer;
}

internal class DeviceFilterState
{
    /// <summary>
    /// IsFirstDeviceAvailable reads this through a null-conditional access, and a null list leads
    /// it to return false.
    /// </summary>
    public readonly List<DeviceEntry> SelectedDevices;
    public readonly List<DeviceEntry> AllDevices;
    public readonly TargetFilter Filter;
}

/// <summary>
/// The widest slice. TransferViewState carries the same fields except the memory card, source
/// download and password settings.
/// </summary>
internal class TransferPageState
{
    public readonly TransferSteps CurrentTransferStep;
    public readonly List<DeviceEntry> SelectedDevices;
    public readonly List<TransferPanelState> DevicesInTransfer;
    public readonly bool ShouldCopyProjectToMemoryCard;
    public readonly bool ShouldDownloadSourceCode;
    public readonly string Password;
    public readonly bool IsActionInProgress;
    public readonly bool IsCriticalActionInProgress;
    public readonly bool IsIpAddressManuallyEntered;
    public readonly bool ManuallyEnteredIpAddressHasError;
    public readonly string IpAddress;
    public readonly bool ShouldDisableTimeout;
    public readonly List<DeviceEntry> AllDevices;
}

internal class FilterState
{
    public readonly TargetFilter Filter;
}

internal class EmptyViewState
{
}

internal class TransferInProgressState
{
    public readonly List<TransferPanelState> DevicesInTransfer;
    public readonly bool IsActionInProgress;
    public readonly bool ShouldDisableTimeout;
}

internal class TransferViewState
{
    public readonly TransferSteps CurrentTransferStep;
    public readonly List<DeviceEntry> SelectedDevices;
    public readonly List<DeviceEntry> AllDevices;
    public readonly List<TransferPanelState> DevicesInTransfer;
    public readonly bool IsActionInProgress;
    public readonly bool IsCriticalActionInProgress;
    public readonly bool IsIpAddressManuallyEntered;
    public readonly bool ManuallyEnteredIpAddressHasError;
    public readonly string IpAddress;
    public readonly bool ShouldDisableTimeout;
}
