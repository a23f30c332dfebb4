/*
 * Drives the password prompt shown before a download to one or more devices. The Download command
 * hashes the typed password with Md5Helper. For a single transfer, that hash must equal the key
 * given at construction; otherwise the dialog stays open and shows a failure message. On success
 * it clears the dialog and keeps each device whose CurrentLogText equals the hash or is empty.
 * Every other device is reported as a verification failure, and the kept devices go to onConfirm.
 * Closing instead reports every device as failed and ends the in-progress state.
 */
namespace TransferGUI.ViewModels.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using TransferGUI.Resources;
    using TransferGUI.Services;
    using TransferGUI.Utilities;
    using TransferGUI.Utilities.Enums;
    using TransferGUI.ViewModels.Pages;
    using Transfer;

    internal class PasswordVerificationDialog : DialogViewModel
    {
        private bool m_IsPasswordShown;
        private string m_Password;
        private string _hashedValue;
        private readonly bool m_IsMultiTransfer;
        private ICommand _download;
        private bool _hasVerificationError;
        private string _informationText;
        private readonly DialogContainer m_DialogContainer;

        public PasswordVerificationDialog(
            bool isMultiTransfer,
            string hashedkeyForSingleTransfer,
            ICollection<TransferPanelState> devices,
            Action<ICollection<TransferPanelState>> onConfirm)
        {
            m_DialogContainer = ServiceLocator.GetService<DialogContainer>();
            m_IsMultiTransfer = isMultiTransfer;
            // In multi-transfer mode there is no single expected hash, so the info text is set up
            // front and IsInfoTextVisible is always true; each device is checked later in
            // GetSelectedDevices.
            if (isMultiTransfer)
            {
                InformationText = TransferTexts.MultiTransferPasswordInfo;
            }

            Download = new RelayCommand(
                b =>
                {
                    HashedValue = Md5Helper.CalculateMd5Hash(Password);
                    // The flag is reset on each attempt so an earlier failure does not linger; in
                    // multi-transfer mode it stays false and the command always goes on to
                    // per-device filtering.
                    HasVerificationError = false;
                    if (!isMultiTransfer)
                    {
                        // For example, if the expected key is H1 and the typed password hashes to
                        // H2, the flag becomes true; its setter also raises IsInfoTextVisible, so
                        // the failure text appears and the dialog stays open.
                        HasVerificationError = HashedValue != hashedkeyForSingleTransfer;
                    }

                    if (HasVerificationError)
                    {
                        InformationText = TransferTexts.PasswordVerificationFailureMessage;
                        return;
                    }

                    // The dialog is cleared before onConfirm runs, so the callback sees the
                    // container already emptied.
                    m_DialogContainer.ClearDialog();
                    DownloadToDevices(HashedValue, devices, onConfirm);
                },
                b => IsDownloadEnabled);

            CloseButton = new RelayCommand(
                b =>
                {
                    m_DialogContainer.ClearDialog();
                    // On close, every device is reported as a verification failure, whether or not
                    // it would have matched.
                    devices.Select(d => d.Device.TerminalInfo.IpAddress)
                           .ToList()
                           .ForEach(LogError);
                    Dispatch.Invoke(new ActionInProgressAction
                    {
                        IsActionInProgress = false
                    });
                },
                null);
        }

        public bool IsPasswordShown
        {
            get
            {
                return m_IsPasswordShown;
            }
            set
            {
                if (m_IsPasswordShown != value)
                {
                    m_IsPasswordShown = value;
                    RaisePropertyChanged(nameof(IsPasswordShown));
                    // This re-queries the Download command's CanExecute, even though
                    // IsDownloadEnabled does not depend on this property.
                    SetActionStatus();
                }
            }
        }

        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                if (m_Password != value)
                {
                    m_Password = value;
                    RaisePropertyChanged(nameof(Password));
                    // IsDownloadEnabled is derived from Password, so bindings on it must be told
                    // here as well.
                    RaisePropertyChanged(nameof(IsDownloadEnabled));
                    SetActionStatus();
                }
            }
        }

        public string HashedValue
        {
            get { return _hashedValue; }
            set
            {
                if (string.Equals(_hashedValue, value, StringComparison.Ordinal))
                {
                    return;
                }

                _hashedValue = value;
                RaisePropertyChanged(nameof(HashedValue));
            }
        }

        public ICommand Download
        {
            get { return _download; }
            set
            {
                if (Equals(_download, value))
                {
                    return;
                }

                _download = value;
                RaisePropertyChanged(nameof(Download));
            }
        }

        public bool HasVerificationError
        {
            get { return _hasVerificationError; }
            set
            {
                if (_hasVerificationError == value)
                {
                    return;
                }

                _hasVerificationError = value;
                RaisePropertyChanged(nameof(HasVerificationError));
                // IsInfoTextVisible is derived from this flag, so it is notified together with it.
                RaisePropertyChanged(nameof(IsInfoTextVisible));
            }
        }

        public string InformationText
        {
            get { return _informationText; }
            set
            {
                if (string.Equals(_informationText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _informationText = value;
                RaisePropertyChanged(nameof(InformationText));
            }
        }

        public bool IsDownloadEnabled => !string.IsNullOrEmpty(Password);

        public bool IsInfoTextVisible => HasVerificationError || m_IsMultiTransfer;

        private void DownloadToDevices(
            string password,
            ICollection<TransferPanelState> devices,
            Action<ICollection<TransferPanelState>> onConfirm)
        {
            // The password passed in here is the MD5 hash, not the typed text, and it is compared
            // against each device's CurrentLogText.
            ICollection<TransferPanelState> selectedDevices = GetSelectedDevices(password, devices);
            onConfirm(selectedDevices);
        }

        private ICollection<TransferPanelState> GetSelectedDevices(
            string password,
            ICollection<TransferPanelState> devices)
        {
            var selectedDevices = new List<TransferPanelState>();
            foreach (TransferPanelState d in devices)
            {
                // A device is kept when its CurrentLogText equals the hash exactly (ordinal string
                // equality) or is null or empty. For example, with texts "", H and X against hash
                // H, the first two are kept and the third is logged and dropped.
                if (d.CurrentLogText == password || string.IsNullOrEmpty(d.CurrentLogText))
                {
                    selectedDevices.Add(d);
                }
                else
                {
                    LogError(d.Device.TerminalInfo.IpAddress);
                }
            }

            return selectedDevices;
        }

        /// <summary>
        /// Sends two actions per device: a finished verification carrying VerificationFailure and
        /// the failure message, then a log status that is unsuccessful and AwaitingValidating.
        /// </summary>
        private void LogError(string deviceIpAddress)
        {
            Dispatch.Invoke(new VerificationStartedAction
            {
                IpAddress = deviceIpAddress,
                IsVerifying = false,
                Result = new TransferResult
                {
                    Status = TransferStatus.VerificationFailure,
                    Message = TransferTexts.PasswordVerificationFailureMessage
                }
            });

            Dispatch.Invoke(new TransferLogStatusAction
            {
                IpAddress = deviceIpAddress,
                IsSuccess = false,
                Status = PanelTransferLogStatus.AwaitingValidating
            });
        }

        /// <summary>
        /// Download must hold a RelayCommand, as the constructor assigns, for this cast to succeed.
        /// </summary>
        private void SetActionStatus()
        {
            ((RelayCommand)Download).RaiseCanExecuteChanged();
        }
    }
}
