/*
 * Keeps the transfer UI's state in private fields of a ReduxStore subclass and maps each field, by
 * name, to the reducer object that handles it. The fields cover the current step, device lists and
 * filter, project, password, IP and timeout options, per-device transfer progress, loading flags
 * and advanced-section visibility.
 */
using ReduiX;
using System;
using System.Collections.Generic;
using TransferGUI.Utilities.Enums;

class TransferStore : ReduxStore
{
    // Transfer steps & progress
    TransferSteps CurrentTransferStep;

    // Device Selection
    List<DeviceEntry> SelectedDevices;
    List<DeviceEntry> AllDevices;
    TargetFilter Filter;

    // Project
    Boolean ShouldCopyProjectToMemoryCard;

    // Password & Source code discussion & timeout options
    Boolean IsPasswordProtected;
    Boolean ShouldDownloadSourceCode;
    Boolean IsIpAddressManuallyEntered;
    Boolean ManuallyEnteredIpAddressHasError;
    String IpAddress;
    Boolean ShouldDisableTimeout;
    String Password;

    // Transfer Progress
    List<TransferPanelState> DevicesInTransfer;

    // Loading Status
    Boolean IsActionInProgress;
    Boolean IsCriticalActionInProgress;

    // Additional options
    Boolean IsAdvancedSectionVisible;

    /// <summary>
    /// Fills the base class's FieldToReducerMap with one entry for each of the sixteen fields
    /// above; keys come from nameof, so renaming a field changes its key with it.
    /// </summary>
    protected override void ConfigureStore()
    {
        base.FieldToReducerMap[nameof(CurrentTransferStep)] = new TransferStepReducer();

        // Device Selection
        base.FieldToReducerMap[nameof(SelectedDevices)] = new DeviceListReducer2();
        // The selected and full device lists are keyed separately, and each gets its own reducer
        // class.
        base.FieldToReducerMap[nameof(AllDevices)] = new DeviceListReducer();
        base.FieldToReducerMap[nameof(Filter)] = new TargetSettingsReducer();

        // Project
        base.FieldToReducerMap[nameof(ShouldCopyProjectToMemoryCard)] = new ItemCheckedReducer();

        // Password & Source code discussion & timeout options
        base.FieldToReducerMap[nameof(IsPasswordProtected)] = new SelectAllCheckedReducer();
        base.FieldToReducerMap[nameof(ShouldDownloadSourceCode)] = new ToggleCheckedReducer(); ;
        base.FieldToReducerMap[nameof(IsIpAddressManuallyEntered)] = new ConfirmCheckedReducer();
        // The manual-IP error flag is a separate field from IpAddress, with its own reducer.
        base.FieldToReducerMap[nameof(ManuallyEnteredIpAddressHasError)] = new ManualIpErrorReducer(); ;
        base.FieldToReducerMap[nameof(IpAddress)] = new IpAddressReducer();
        base.FieldToReducerMap[nameof(ShouldDisableTimeout)] = new CheckboxStateReducer();
        base.FieldToReducerMap[nameof(Password)] = new PasswordReducer();

        // Transfer Progress
        base.FieldToReducerMap[nameof(DevicesInTransfer)] = new DeviceLogReducer();

        // Loading Status
        base.FieldToReducerMap[nameof(IsActionInProgress)] = new ActionInProgressReducer();
        // Critical and ordinary in-progress flags are tracked independently, each by a dedicated
        // reducer.
        base.FieldToReducerMap[nameof(IsCriticalActionInProgress)] = new CriticalActionReducer();

        // Additional options
        base.FieldToReducerMap[nameof(IsAdvancedSectionVisible)] = new VisibilityReducer();
    }
}
