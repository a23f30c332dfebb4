/*
 * Keeps a live, filterable list of connected terminals in step with a store state of type
 * DeviceFilterState. The constructor starts a background loop that polls the transfer service for
 * terminals until Dispose sets IsDisposed. Each discovered terminal is dispatched as an action,
 * and stale devices are reported after each round. Update is called with each new state and
 * rebuilds the visible collection, with filtering, ordering, selection flags and a per-item
 * selection command. DevicesCache, ConnectedDevicesNamesCache and m_IsFirstRun are shared by
 * Update and the loop, and the flag makes the pre-selected IP address logic run only until it has
 * been applied or the first polling round has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ReduiX;
using TransferGUI.Services;
using TransferGUI.Utilities.Enums;
using Transfer;
using Transfer.Communication;
using System.Collections.ObjectModel;
using Transfer.Utilities;

namespace TransferGUI.ViewModels.Controls
{
    /// <summary>
    /// View model of the list of "connected devices" view
    /// </summary>
    internal class ConnectedDevices : ReduxViewModelBase<DeviceFilterState>, IDisposable
    {
        /// <summary>
        /// Seconds compared against DeviceEntry.ElapsedSeconds in NotifyDataContextChanged; a
        /// device at 10 or more elapsed seconds gets update actions.
        /// </summary>
        private const int InactiveTimeLimit = 10;

        /// <summary>
        /// Timeout in milliseconds passed to every RequestConnectedTerminalsAsync call; fixed once
        /// in the constructor.
        /// </summary>
        private readonly int PanelFetchRequestTimeout;

        private readonly TransferSettingsService m_TransferSettingsService;
        /// <summary>
        /// Supplies the TargetMatch value stored on each DeviceEntry built in HandleTerminalInfo.
        /// </summary>
        private readonly TargetCompatibilityEvaluator m_TargetMatcher;
        /// <summary>
        /// Read and cleared both from Update on the store side and from the background polling
        /// loop.
        /// </summary>
        private bool m_IsFirstRun;

        /// <summary>
        /// Cache for last used collection of the "connected devices".
        /// </summary>
        private ObservableCollection<ConnectedDevice> m_ConnectedDevicesCacheCollection;
        /// <summary>
        /// Cache of the selected "connected devices".
        /// <remarks>
        /// Used to distinguish IsSelected state.
        /// </remarks>
        /// </summary>
        private List<DeviceEntry> m_ConnectedDevicesNamesCache;
        /// <summary>
        /// Cache of the "connected devices" data.
        /// </summary>
        private List<DeviceEntry> m_DevicesCache;
        /// <summary>
        /// Whether the VM has been disposed
        /// </summary>
        private bool m_IsDisposed;

        public ConnectedDevices()
        {
            PanelFetchRequestTimeout = TimeoutHelper.AwaitResponseTimeout5SecondsInMs;

            m_TransferSettingsService = ServiceLocator.GetService<TransferSettingsService>();
            m_IsFirstRun = true;

            // The polling task is not awaited; it keeps running until Dispose sets IsDisposed.
            Task.Run(RequestTerminalInfoAsync);

            m_TargetMatcher = new TargetCompatibilityEvaluator();
        }

        /// <summary>
        /// Collection of the "connected devices".
        /// <remarks>
        /// Used to visualize the "connected devices".
        /// </remarks>
        /// </summary>
        public ObservableCollection<ConnectedDevice> ConnectedDeviceCollection
        {
            get => m_ConnectedDevicesCacheCollection;
            set
            {
                // Equals on a collection compares references, and Update always builds a new
                // collection, so every Update raises the change notification.
                if (Equals(m_ConnectedDevicesCacheCollection, value))
                    return;

                m_ConnectedDevicesCacheCollection = value;

                RaisePropertyChanged(nameof(ConnectedDeviceCollection));
            }
        }
        private List<DeviceEntry> ConnectedDevicesNamesCache
        {
            get => m_ConnectedDevicesNamesCache;
            set
            {
                if (Equals(m_ConnectedDevicesNamesCache, value))
                    return;

                m_ConnectedDevicesNamesCache = value;

                RaisePropertyChanged(nameof(ConnectedDevicesNamesCache));
            }
        }
        private List<DeviceEntry> DevicesCache
        {
            get => m_DevicesCache;
            set
            {
                if (Equals(m_DevicesCache, value))
                    return;

                m_DevicesCache = value;

                RaisePropertyChanged(nameof(DevicesCache));
            }
        }
        private bool IsDisposed
        {
            get => m_IsDisposed;
            set
            {
                if (m_IsDisposed == value)
                    return;

                m_IsDisposed = value;

                RaisePropertyChanged(nameof(IsDisposed));
            }
        }
        
        /// <summary>
        /// Updates the <see cref="ConnectedDevices"/> view by the given <see cref="DeviceFilterState"/>.
        /// <remarks>
        /// Updated the <see cref="ConnectedDevices"/> datasources by the given state.
        /// </remarks>
        /// </summary>
        /// <param name="state">The application state.</param>
        protected override void Update(DeviceFilterState state)
        {
            // Stored before anything else so that HandleSelectedDeviceUpdate and
            // NotifyDataContextChanged work on the newest device list.
            DevicesCache = state.AllDevices;

            if (m_IsFirstRun)
                HandleSelectedDeviceUpdate();

            // Filters by MatchesCriteria, then sorts by Index so the device with the pre-selected
            // IP (Index -1) comes before the rest (Index 0), which keep their state order because
            // OrderBy is stable; each command can run only while its item is enabled and selection
            // is not blocked.
            ConnectedDeviceCollection = new ObservableCollection<ConnectedDevice>(state.AllDevices.ToList()
                                                                                                         .Where(d => MatchesCriteria(d, state.Filter))
                                                                                                         .OrderBy(d => d.Index)
                                                                                                         .Select(dev => {
                                                                                                             ConnectedDevice connectedDevice = new ConnectedDevice(dev) { IsSelected = state.SelectedDevices.Contains(dev) };
                                                                                                             connectedDevice.OnSelectionChanged = new RelayCommand(param => HandleOnSelectionChanged(dev), param => (connectedDevice.IsEnabled && !IsSelectionBlocked(state, dev)));
                                                                                                             return connectedDevice;
                                                                                                         }));

            // Stored after the rebuild; HandleOnSelectionChanged uses it to choose between
            // selecting and updating a device.
            ConnectedDevicesNamesCache = state.SelectedDevices;
        }

        private static bool MatchesCriteria(DeviceEntry d, TargetFilter e)
        {
            bool matches = true;

            if (!string.IsNullOrEmpty(e.SearchKey))
            {
                string key = e.SearchKey.Trim();

                matches = (d.TerminalInfo?.TerminalType?.IndexOf(key, StringComparison.OrdinalIgnoreCase) ?? -1) > -1 ||
                          (d.TerminalInfo?.IpAddress?.IndexOf(key, StringComparison.OrdinalIgnoreCase) ?? -1) > -1 ||
                          (d.TerminalInfo?.Project?.IndexOf(key, StringComparison.OrdinalIgnoreCase) ?? -1) > -1;
            }

            // Compatibility can only narrow the result of the text search, never widen it.
            if (e.ShowOnlyCompatibleTargets)
                matches = matches && IsCompatibleWith(d.TerminalInfo, e.CompatibleTargetTypeName);

            return matches;
        }

        private bool IsSelectionBlocked(DeviceFilterState state, DeviceEntry deviceModel)
        {
            TransferType transferType = m_TransferSettingsService.TransferType;

            switch (transferType)
            {
                case TransferType.Mirror:
                case TransferType.Extend:
                    // In Mirror and Extend, once any device is selected every other device's
                    // command is disabled, but the selected one stays enabled so it can be toggled
                    // off. Other transfer types never block.
                    return state.SelectedDevices.Any() && !state.SelectedDevices.Contains(deviceModel);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Handles selection change of the given <see cref="ConnectedDevice"/>. 
        /// </summary>
        /// <param name="parameter">The <see cref="DeviceEntry"/> model corresponding the button pressed.</param>
        private void HandleOnSelectionChanged(object parameter)
        {
            DeviceEntry device = (DeviceEntry)parameter;

            // An already selected device yields DeviceModelUpdatedAction and any other device
            // yields DeviceModelSelectedAction; Contains relies on DeviceEntry equality.
            if (ConnectedDevicesNamesCache.Contains(device))
            {
                Dispatch(new DeviceModelUpdatedAction { DeviceModel = device });
            }
            else
            {
                Dispatch( new DeviceModelSelectedAction { DeviceModel = device });
            }
        }

        /// <summary>
        /// Referenced by <see cref="MatchesCriteria(DeviceEntry, TargetFilter)"/> method.
        /// </summary>
        /// <param name="terminalInfo">The terminal info.</param><param name="compatibleTargetName">The name of the target to match with.</param>
        /// <returns>Whether the terminal model is contained in the target name.</returns>
        private static bool IsCompatibleWith(ITerminalInfo terminalInfo, string compatibleTargetName)
        {
            // Both names lose case and every " rt", so terminal "Panel RT" becomes "panel" and
            // target "Panel RT Advanced" becomes "panel advanced", which contains it. A null
            // terminalInfo gives an empty key, and any string contains the empty string.
            string lowerCasedTerminalName = ModelKeyFrom(LowerCasedIdentificationFrom(terminalInfo));
            string lowerCasedTargetName = ModelKeyFrom(compatibleTargetName);
            return lowerCasedTargetName.Contains(lowerCasedTerminalName);
        }
        private static string ModelKeyFrom(string rtSuffixedTerminalName)
        {
            return rtSuffixedTerminalName.ToLowerInvariant().Replace(" rt", "");
        }
        private static string LowerCasedIdentificationFrom(ITerminalInfo terminalInfo)
        {
            if (terminalInfo == null)
                return string.Empty;

            string terminalName = terminalInfo.TerminalType;

            if (string.IsNullOrEmpty(terminalInfo.RTVersion))
                return terminalName;

            // Strips the RT version followed by " (" wherever it occurs, then trims; with no
            // RTVersion the type is returned unchanged above.
            return terminalName.Replace($"{terminalInfo.RTVersion} (", "").Trim();
        }

        /// <summary>
        /// Requests terminal infos from the TransferService repeatedly until the view model is disposed.
        /// </summary>
        /// <returns>Returns a <see cref="Task"/> object.</returns>
        private async Task RequestTerminalInfoAsync()
        {
            ITransferService transferService = ServiceLocator.GetService<ITransferService>();

            if (transferService == null)
                return;

            // Empty handler, passed only because the request takes a progress argument.
            Progress<TransferResult> progress = new Progress<TransferResult>(result => { });

            // One pass is one discovery round. Dispose is noticed only here, after the current
            // request has returned.
            while (!IsDisposed)
            {
                // HandleTerminalInfo runs for each terminal found. With CancellationToken.None the
                // request ends through its timeout, not through disposal.
                await transferService.RequestConnectedTerminalsAsync(HandleTerminalInfo, CancellationToken.None, progress, PanelFetchRequestTimeout);

                NotifyDataContextChanged();

                // After the first round the pre-selected IP is tried once more, then the flag is
                // cleared whether or not a device matched, so neither Update nor the loop retries
                // it.
                if (m_IsFirstRun)
                {
                    HandleSelectedDeviceUpdate();

                    m_IsFirstRun = false;
                }
            }
        }

        /// <summary>
        /// In case IP address of running session is present in current "connected devices" data set,
        /// the first occured application of <see cref="DeviceModelSelectedAction"/> is stimulated.
        /// </summary>
        /// <see cref="TransferSettingsService.SessionSettings"/>
        private void HandleSelectedDeviceUpdate()
        {
            // Returns without a pre-selected IP; the null-conditionals also cover a missing
            // service or settings.
            if (string.IsNullOrEmpty(m_TransferSettingsService?.SessionSettings?.PreSelectedIpAddress))
                return;

            if (!m_TransferSettingsService.SessionSettings.IsIpAddressManuallyEntered)
            {
                // Looks up the device whose IP equals the pre-selected one. With none, the flag is
                // left set, so a later Update can try again before the loop clears it.
                DeviceEntry runningSessionModel = DevicesCache.FirstOrDefault(IsAssociatedWithActiveSession);

                if (runningSessionModel is null)
                    return;

                m_IsFirstRun = false;

                // A device whose TargetMatch is not the default value is never auto-selected.
                if (runningSessionModel.TargetMatch != default)
                    return;

                // Sends the same action that a user click on an unselected device sends.
                Dispatch(new DeviceModelSelectedAction { DeviceModel = runningSessionModel });
            }
            else
            {
                // With a manually entered address the device list is not consulted and the address
                // goes into the manual entry instead.
                m_IsFirstRun = false;
                ApplyManuallyEnteredIpAddress();
            }
        }

        private void ApplyManuallyEnteredIpAddress()
        {
            // Three actions, dispatched in this order: check, set the pre-selected IP, make
            // visible.
            Dispatch(new SetCheckedFourAction { IsChecked = true });
            Dispatch(new IpAddressSetAction { IpAddress = m_TransferSettingsService.SessionSettings.PreSelectedIpAddress });
            Dispatch(new VisibilityChangedAction { IsVisible = true });
        }

        /// <summary>
        /// Fires on each Terminal info discovered; dispatches an <see cref="DeviceSelectedAction"/> action.
        /// </summary>
        /// <param name="info">The info discovered.</param>
        private void HandleTerminalInfo(ITerminalInfo info)
        {
            // Index -1 marks the terminal whose IP equals the pre-selected address so Update sorts
            // it first. With settings missing, the comparison is against null and yields 0.
            Dispatch(new DeviceSelectedAction { 
                Device = new DeviceEntry(info) 
                {
                    Index = info.IpAddress.Equals(m_TransferSettingsService?.SessionSettings?.PreSelectedIpAddress) ? 
                        -1 : 
                        0,
                    TargetMatch = m_TargetMatcher.EvaluateTarget(info)
                }
            });
        }

        /// <summary>
        /// Dispatches updates for the "connected devices" that have not answered
        /// for at least <see cref="InactiveTimeLimit"/> seconds.
        /// </summary>
        private void NotifyDataContextChanged()
        {
            // A list is taken from the filter before dispatching. For each stale device the IP
            // action goes out before the model update.
            foreach (DeviceEntry deviceModel in DevicesCache.Where(d => d.ElapsedSeconds >= InactiveTimeLimit).ToList())
            {
                Dispatch(new IpAddressUpdatedAction { IpAddress = deviceModel.TerminalInfo.IpAddress });
                Dispatch(new DeviceModelUpdatedAction { DeviceModel = deviceModel });
            }
        }

        void IDisposable.Dispose()
        {
            // Only raises the flag; the polling loop exits the next time it checks it.
            IsDisposed = true;
        }
        
        private bool IsAssociatedWithActiveSession(DeviceEntry deviceModel)
        {
            // string.Equals is an exact ordinal comparison, so the IP text must match the
            // pre-selected address character for character.
            return deviceModel.TerminalInfo.IpAddress.Equals(m_TransferSettingsService.SessionSettings.PreSelectedIpAddress);
        }
    }
}
