/*
 * Drives the upload page. The constructor builds the header, device selection, status and button
 * bar view models, and Update copies each store state into private fields that the command
 * predicates and handlers read. Update swaps MainContent between device selection and overall
 * status by transfer step. The transfer command resolves the target IP, asks for a folder, checks
 * reachability for non-USB devices, closes the window and runs Program.NativeMain from static
 * Program fields.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Transfer;
using Transfer.Enums;
using TransferGUI.Resources;
using TransferGUI.Services;
using TransferGUI.Utilities;
using TransferGUI.Utilities.Enums;
using TransferGUI.ViewModels.Controls;

namespace TransferGUI.ViewModels.Pages
{
    internal class UploadPage : ReduxViewModelBase<TransferViewState>
    {
        private readonly TransferStatusViewModel m_OverallUploadStatus;

        private readonly TerminalSelector m_TransferUtilityService;

        private readonly TransferSettingsService m_TransferSettingsService;
        private readonly ITransferService m_TransferService;

        /// <summary>
        /// This is set once at construction from the settings' TransferType and picks the database
        /// or project texts for the header and the transfer button.
        /// </summary>
        private readonly bool m_isUploadDatabaseMode;

        private readonly Action<bool> m_HideWindow;

        private readonly DeviceSelection m_DeviceSelection;

        private Action<bool> HideWindow => m_HideWindow;

        private List<DeviceEntry> m_SelectedDevices;
        private List<DeviceEntry> m_AllDevices;
        private List<TransferPanelState> m_DevicesInTransfer;
        private bool m_IsIpAddressManuallyEntered;

        private bool m_ManuallyEnteredIpAddressHasError;

        private string m_IpAddress;

        private bool m_ShouldDisableTimeout;

        /// <summary>
        /// IsActionInProgress disables Transfer. IsCriticalActionInProgress disables both close
        /// commands and makes close requests from the main window be ignored.
        /// </summary>
        private bool m_IsActionInProgress;
        private bool m_IsCriticalActionInProgress;

        private ContentViewModel m_MainContent;

        public UploadPage(Action<bool> hideWindow)
        {
            m_TransferUtilityService = ServiceLocator.GetService<TerminalSelector>();
            m_TransferSettingsService = ServiceLocator.GetService<TransferSettingsService>();
            m_TransferService = ServiceLocator.GetService<ITransferService>();

            m_isUploadDatabaseMode = ServiceLocator.GetService<TransferSettingsService>().TransferType == TransferType.Database;

            // Seeds the store with the session's ShouldDisableTimeout value as the checked state.
            Dispatch.Invoke(new SetCheckedFiveAction { IsChecked = m_TransferSettingsService.SessionSettings.ShouldDisableTimeout });
            if (m_ShouldDisableTimeout)
            {
                Dispatch.Invoke(new VisibilityChangedAction { IsVisible = true });
            }

            m_DeviceSelection = new DeviceSelection();
            m_OverallUploadStatus = new OverallUploadStatus();

            // Device selection is the starting content, and Update replaces it when the transfer
            // step changes.
            MainContent = m_DeviceSelection;

            HeaderContent = CreateHeaderViewModel();

            ButtonBarContent = CreateButtonBarViewModel();

            m_HideWindow = hideWindow;

            // These handlers attach to static events, so the events keep this page reachable until
            // CancelActionCallback removes them.
            SubscribeToWindowEvents();
        }

        public Header HeaderContent { get; }

        public ContentViewModel MainContent
        {
            get => m_MainContent;
            private set
            {
                if (Equals(m_MainContent, value)) return;

                m_MainContent = value;
                RaisePropertyChanged("MainContent");
            }
        }

        public ContentViewModel ButtonBarContent { get; }

        /// <summary>
        /// Steps other than Transfer and Selection leave MainContent as it was.
        /// </summary>
        protected override void Update(TransferViewState data)
        {
            switch (data.CurrentTransferStep)
            {
                case TransferSteps.Transfer:
                    MainContent = m_OverallUploadStatus;
                    break;
                case TransferSteps.Selection:
                    var deviceSelection = m_DeviceSelection;

                    MainContent = deviceSelection;
                    break;
            }

            m_SelectedDevices = data.SelectedDevices;

            m_IsIpAddressManuallyEntered = data.IsIpAddressManuallyEntered;
            m_ManuallyEnteredIpAddressHasError = data.ManuallyEnteredIpAddressHasError;

            m_IpAddress = data.IpAddress;

            m_ShouldDisableTimeout = data.ShouldDisableTimeout;

            m_IsActionInProgress = data.IsActionInProgress;
            m_IsCriticalActionInProgress = data.IsCriticalActionInProgress;

            m_AllDevices = data.AllDevices;
            m_DevicesInTransfer = data.DevicesInTransfer;

            // Makes WPF re-run every command's CanExecute through the dispatcher service, so the
            // close and transfer buttons follow the new flags.
            ServiceLocator.GetService<ApplicationDispatcherService>().Invoke(CommandManager.InvalidateRequerySuggested);
        }

        private Header CreateHeaderViewModel()
        {
            var header = new Header
            {
                ImageSrc = PanelIconResources.GetIconTemplate("upload.png"),

                Title = m_isUploadDatabaseMode 
                    ? TransferTexts.UploadDatabaseHeader_Title
                    : TransferTexts.UploadProjectHeader_Title,

                Subtitle = m_isUploadDatabaseMode
                    ? TransferTexts.UploadDatabaseHeader_Subtitle
                    : TransferTexts.UploadProjectHeader_Subtitle,

                CloseWindow = new RelayCommand(CloseWindowCommand, CloseWindowPredicate)
            };

            return header;
        }

        /// <summary>
        /// Runs when the main view model asks to close with no dialog open. While a critical action
        /// runs, the request is dropped and the window stays open.
        /// </summary>
        private void OnCloseWindowCallback(object _, EventArgs args)
        {
            if (!m_IsCriticalActionInProgress) CloseWindow();
        }

        /// <summary>
        /// Runs once the main window has closed. It detaches both static handlers and disposes the
        /// device selection through an IDisposable cast, which throws if DeviceSelection does not
        /// implement it.
        /// </summary>
        private void CancelActionCallback(object _, EventArgs args)
        {
            UnsubscribeFromWindowEvents();
            ((IDisposable)m_DeviceSelection).Dispose();
        }

        private void SubscribeToWindowEvents()
        {
            MainViewModel.MainWindowClosedEvent += CancelActionCallback;
            MainViewModel.CloseWindowRequestedEvent += OnCloseWindowCallback;
        }

        private void UnsubscribeFromWindowEvents()
        {
            MainViewModel.CloseWindowRequestedEvent -= OnCloseWindowCallback;
            MainViewModel.MainWindowClosedEvent -= CancelActionCallback;
        }

        /// <summary>
        /// Writes the current selection, IP and timeout choice to the session settings, then calls
        /// the static action set by MainViewModel.InitializeCloseWindow. If that call never ran,
        /// CloseAction is null and invoking it throws.
        /// </summary>
        private void CloseWindow()
        {
            TransferGUI.Utilities.SessionSettingsHelper.ApplyTerminalSettings(m_SelectedDevices, m_IsIpAddressManuallyEntered, m_IpAddress, m_ShouldDisableTimeout);

            MainViewModel.CloseAction();
        }

        private ButtonBar CreateButtonBarViewModel()
        {
            var buttonBar = new ButtonBar
            {
                CloseWindow = new RelayCommand(ButtonBarCloseWindowCommand, ButtonBarCloseWindowPredicate),
                Transfer = new RelayCommand(TransferCommand, TransferPredicate),
                Verify = null,

                TransferButtonText = m_isUploadDatabaseMode
                    ? TransferTexts.UploadDatabaseButton
                    : TransferTexts.Upload
            };

            return buttonBar;
        }

        /// <summary>
        /// Each early exit happens before the window closes: a cancelled folder picker returns at
        /// once, and an unreachable network device dispatches FileAccessFailed.
        /// </summary>
        private async void TransferCommand(object _)
        {
            // Only the first selected device is used. With a manual IP and nothing selected,
            // device is null, SerialNumber is never read, and the null-conditional below makes the
            // device count as non-USB.
            var device = m_SelectedDevices.FirstOrDefault();

            var deviceIp = m_IsIpAddressManuallyEntered
                ? m_IpAddress
                : await ServiceLocator.GetService<ITransferService>().GetIpAddressAsync(device.SerialNumber);

            var uploadPath = AskUploadDestination();
            if (uploadPath == null) return;

            // The comparison is ordinal, so only the exact string "USB" skips the reachability
            // check. "usb" or null still goes through it.
            var hasDeviceConnectedViaUsb = StringComparer.Ordinal.Equals(device?.ConnectionType, "USB");

            if (!hasDeviceConnectedViaUsb)
            {
                // The check is passed the manual IP, or null when the IP came from the serial
                // number lookup.
                var isDeviceNetworkReachable = await m_TransferUtilityService.IsFirstDeviceAvailable(m_IsIpAddressManuallyEntered ? deviceIp : null);
                if (!isDeviceNetworkReachable)
                {
                    Dispatch.Invoke(new FileAccessFailed());
                    return;
                }
            }

            // The window closes before the transfer starts, and the static Program fields below
            // carry the choices to NativeMain.
            MainViewModel.CloseAction();

            Program.BackupProjectPath = m_TransferSettingsService.SessionSettings.ProjectPath;
            // Overwrite is fed from the disable-timeout flag, not from a separate setting.
            Program.Overwrite = m_ShouldDisableTimeout;
            Program.TransferType = TransferDirection.ToDevice;
            Program.TargetIp = deviceIp;
            Program.Path = uploadPath;
            // VerifyAccess throws unless this continuation runs on the UI thread. Invoke then runs
            // NativeMain synchronously, and its int result is discarded.
            System.Windows.Application.Current.Dispatcher.VerifyAccess();
            System.Windows.Application.Current.Dispatcher.Invoke((Func<int>)TransferGUI.Program.NativeMain);
        }

        /// <summary>
        /// Shows a single-folder picker that starts at "%temp%". It returns the chosen path, or
        /// null on cancel, which TransferCommand treats as abort.
        /// </summary>
        private string AskUploadDestination()
        {
            var fileDialog = new CommonOpenFileDialog
            {
                Title = TransferTexts.UploadDestination,
                IsFolderPicker = true,
                InitialDirectory = "%temp%",

                AddToMostRecentlyUsedList = false,
                AllowNonFileSystemItems = false,
                DefaultDirectory = "%temp%",
                EnsureFileExists = true,
                EnsurePathExists = true,
                EnsureReadOnly = false,
                EnsureValidNames = true,
                Multiselect = false,
                ShowPlacesList = true
            };

            return fileDialog.ShowDialog() == CommonFileDialogResult.Ok
                ? fileDialog.FileName
                : null;
        }

        private int AwaitResponseTimeout()
        {
            return m_ShouldDisableTimeout
                ? TimeoutConstants.DisabledAwaitResponseTimeout
                : TimeoutConstants.AwaitResponseTimeout15SecondsInMs;
        }

        /// <summary>
        /// The header and button bar close commands share the same body and the same predicate.
        /// </summary>
        private void CloseWindowCommand(object _)
        {
            CloseWindow();
        }

        private bool CloseWindowPredicate(object _)
        {
            return !m_IsCriticalActionInProgress;
        }

        private void ButtonBarCloseWindowCommand(object _)
        {
            CloseWindow();
        }

        private bool ButtonBarCloseWindowPredicate(object _)
        {
            return !m_IsCriticalActionInProgress;
        }

        /// <summary>
        /// Example: with no device selected and a manual IP whose error flag is true, this returns
        /// false. Clearing the error, with no action in progress, makes it true.
        /// </summary>
        private bool TransferPredicate(object _)
        {
            return !m_IsActionInProgress
                && (m_SelectedDevices.Any()
                    || (m_IsIpAddressManuallyEntered && !m_ManuallyEnteredIpAddressHasError));
        }
    }
}
