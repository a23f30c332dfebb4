using System;
using Transfer;
using TransferGUI.Services;
using TransferGUI.Utilities.Enums;
using TransferGUI.ViewModels.Controls;

namespace TransferGUI.ViewModels.Controls
{
    /// <summary>
    /// Represents the coordinator component responsible for orchestrating the device selection user interface.
    /// </summary>
    /// <remarks>
    /// This class serves as the central state container that aggregates the search functionality, the list of connected 
    /// devices, and the advanced configuration options. It exposes the top-level view models required for the device 
    /// selection workflow and releases the device list when disposed.
    /// </remarks>
    internal class DeviceSelection : ObservableBase, IDisposable
    {
        /// <summary>
        /// Stores the active flag indicating whether device state monitoring is currently enabled.
        /// </summary>
        private bool _isMonitoringStarted;

        /// <summary>
        /// Resolves the transfer type from the registered TransferSettingsService, so a service of
        /// that type must be registered before this constructor runs.
        /// </summary>
        public DeviceSelection() : this(ServiceLocator.GetService<TransferSettingsService>().TransferType) { }

        /// <summary>
        /// Exposes the search view model to facilitate device filtering.
        /// </summary>
        /// <value>
        /// A <see cref="Search"/> instance used to bind the search input UI elements.
        /// </value>
        public Search SearchContent { get; } = new Search();

        /// <summary>
        ///     Stores the view model for the list of connected devices.
        /// </summary>
        private readonly ConnectedDevices _mainContent = new ConnectedDevices();

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSelection"/> class.
        /// </summary>
        /// <param name="transferType">The transfer type which determines the content of the advanced options panel.</param>
        public DeviceSelection(TransferType transferType)
        {
            // The downloader gets the stripped-down options panel and every other transfer type
            // gets the full one; the choice is fixed for the lifetime of this instance.
            AdvancedOptionsContent = transferType == TransferType.Downloader
                ? new StrippedDownAdvancedOptions()
                : new AdvancedOptions();
        }

        /// <summary>
        /// Exposes the device list viewmodel to the consumers.
        /// </summary>
        public ContentViewModel MainContent => _mainContent;

        /// <summary>
        /// Gets the advanced options view model for the current transfer session.
        /// </summary>
        /// <value>
        /// A <see cref="ContentViewModel"/> instance specific to the configured transfer type.
        /// </value>
        public ContentViewModel AdvancedOptionsContent { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the device monitoring is actively running.
        /// </summary>
        private bool IsMonitoringStarted
        {
            get => _isMonitoringStarted;
            set
            {
                // Setting the same value again is a no-op, so listeners are only notified when
                // monitoring actually toggles.
                if (_isMonitoringStarted == value) return;
                _isMonitoringStarted = value;

                RaisePropertyChanged(nameof(IsMonitoringStarted));
            }
        }

        /// <summary>
        /// Stops the monitoring flag and disposes of the connected devices view model.
        /// </summary>
        void IDisposable.Dispose()
        {
            // The flag is cleared before the device list is disposed, so change listeners see
            // monitoring stop while the list still exists.
            IsMonitoringStarted = false;
            ((IDisposable)_mainContent).Dispose();
        }
    }
}
