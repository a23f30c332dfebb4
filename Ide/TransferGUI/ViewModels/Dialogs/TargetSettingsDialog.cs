/*
 * Lets a user edit a terminal's IP networking settings and sends them to the terminal when
 * confirmed. The constructor copies the terminal's address, DNS, subnet mask, gateway and DHCP
 * values into bindable properties, which the view edits along with the per-field error flags.
 * Confirm is enabled while DHCP is on or no error flag is set. On confirm, the edited values are
 * compared with the terminal's; only when they differ is an updated clone sent through the
 * transfer service and an address-update action dispatched. The dialog closes in either case.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Transfer;
using Transfer.Communication;
using Transfer.Utilities;
using TransferGUI.Resources;
using TransferGUI.Services;
using TransferGUI.ViewModels.Controls;

namespace TransferGUI.ViewModels.Dialogs
{
    internal class TargetSettingsDialog : DialogViewModel
    {
        /// <summary>
        /// Baseline for the dialog: it supplies the initial field values, is the reference for
        /// change detection, is the template cloned for the outgoing settings, and its address is
        /// where the request is sent.
        /// </summary>
        private readonly ITerminalInfo m_terminal;
        private Header m_HeaderContent;

        public Header HeaderContent
        {
            get => m_HeaderContent;
            set
            {
                // The static Equals tolerates a null current or new header, so the first
                // assignment from the constructor always stores the value and notifies.
                if (Equals(m_HeaderContent, value)) return;
                m_HeaderContent = value;
                RaisePropertyChanged(StringTable.Lookup(35445));
            }
        }

        public ICommand ConfirmButton { get; }

        #region terminal ip networking properties

        private string m_IpAddress;

        private string m_Dns1;

        private string m_Dns2;

        private string m_SubnetMask;

        private string m_DefaultGateway;

        private bool m_Dhcp;

        #endregion

        #region terminal ip networking error properties 

        private bool m_IPAddressHasError;

        private bool m_DNS1HasError;

        private bool m_DNS2HasError;

        private bool m_DefaultGatewayHasError;

        private bool m_SubnetMaskHasError;

        #endregion

        #region ip networking settings properties

        public string IpAddress
        {
            get => m_IpAddress;
            set
            {
                // Ordinal comparison makes the setter a no-op when the text is unchanged, so no
                // notifications fire; the same guard pattern is used by every string setter below.
                if (string.Equals(m_IpAddress, value, StringComparison.Ordinal)) return;
                m_IpAddress = value;
                RaisePropertyChanged(StringTable.Lookup(35437));
                RaisePropertyChanged(StringTable.Lookup(35427));
            }
        }

        public string Dns1
        {
            get => m_Dns1;
            set
            {
                if (string.Equals(m_Dns1, value, StringComparison.Ordinal)) return;
                m_Dns1 = value;
                RaisePropertyChanged(StringTable.Lookup(35486));
                RaisePropertyChanged(StringTable.Lookup(35507));
            }
        }

        public string Dns2
        {
            get => m_Dns2;
            set
            {
                if (string.Equals(m_Dns2, value, StringComparison.Ordinal)) return;
                m_Dns2 = value;
                RaisePropertyChanged(StringTable.Lookup(35510));
                RaisePropertyChanged(StringTable.Lookup(35499));
            }
        }

        public string SubnetMask
        {
            get => m_SubnetMask;
            set
            {
                if (string.Equals(m_SubnetMask, value, StringComparison.Ordinal)) return;
                m_SubnetMask = value;
                RaisePropertyChanged(StringTable.Lookup(35502));
                RaisePropertyChanged(StringTable.Lookup(35547));
            }
        }

        public string DefaultGateway
        {
            get => m_DefaultGateway;
            set
            {
                if (string.Equals(m_DefaultGateway, value, StringComparison.Ordinal)) return;
                m_DefaultGateway = value;
                RaisePropertyChanged(StringTable.Lookup(35532));
                RaisePropertyChanged(StringTable.Lookup(35553));
            }
        }

        public bool Dhcp
        {
            get => m_Dhcp;
            set
            {
                // A DHCP change notifies three names rather than two, because more bound state
                // depends on this flag than on the other fields.
                if (m_Dhcp == value) return;
                m_Dhcp = value;
                RaisePropertyChanged(StringTable.Lookup(35566));
                RaisePropertyChanged(StringTable.Lookup(35614));
                RaisePropertyChanged(StringTable.Lookup(35611));
            }
        }

        #endregion

        #region ip networking error properties

        public bool IPAddressHasError
        {
            get => m_IPAddressHasError;
            set
            {
                // None of these error flags is set anywhere in this class; their values come
                // through the public setters, typically from the view's validation.
                if (m_IPAddressHasError == value) return;
                m_IPAddressHasError = value;
                RaisePropertyChanged(StringTable.Lookup(35635));
                RaisePropertyChanged(StringTable.Lookup(35644));
            }
        }

        public bool DNS1HasError
        {
            get => m_DNS1HasError;
            set
            {
                if (m_DNS1HasError == value) return;
                m_DNS1HasError = value;
                RaisePropertyChanged(StringTable.Lookup(35630));
                RaisePropertyChanged(StringTable.Lookup(35675));
            }
        }

        public bool DNS2HasError
        {
            get => m_DNS2HasError;
            set
            {
                if (m_DNS2HasError == value) return;
                m_DNS2HasError = value;
                RaisePropertyChanged(StringTable.Lookup(35701));
                RaisePropertyChanged(StringTable.Lookup(35654));
            }
        }

        public bool DefaultGatewayHasError
        {
            get => m_DefaultGatewayHasError;
            set
            {
                if (m_DefaultGatewayHasError == value) return;
                m_DefaultGatewayHasError = value;
                RaisePropertyChanged(StringTable.Lookup(35710));
                RaisePropertyChanged(StringTable.Lookup(35691));
            }
        }

        public bool SubnetMaskHasError
        {
            get => m_SubnetMaskHasError;
            set
            {
                if (m_SubnetMaskHasError == value) return;
                m_SubnetMaskHasError = value;
                RaisePropertyChanged(StringTable.Lookup(35765));
                RaisePropertyChanged(StringTable.Lookup(35712));
            }
        }

        /// <summary>
        /// Used as the confirm command's can-execute test. DHCP short-circuits to true, so stale
        /// errors on the static-address fields do not block confirming once DHCP is on.
        /// </summary>
        private bool EnableConfirmButton
        {
            get
            {
                if (Dhcp) return true;
                if (!IPAddressHasError && !DNS1HasError && !DNS2HasError && !DefaultGatewayHasError && !SubnetMaskHasError) return true;

                return false;
            }
        }

        #endregion

        private bool SettingsChanged
        {
            get
            {
                // A DHCP toggle alone counts as a change, and the address fields are then not
                // compared at all.
                bool dhcpChanged = Dhcp != m_terminal.Dhcp;

                if (dhcpChanged) return true;

                // Each field uses the lenient comparison in Check, so whitespace-only edits or
                // clearing an already blank field do not count as a change.
                bool ipChanged = !Check(m_terminal.IpAddress, IpAddress);
                bool dns1Changed = !Check(m_terminal.Dns1, Dns1);
                bool dns2Changed = !Check(m_terminal.Dns2, Dns2);
                bool subnetChanged = !Check(m_terminal.SubnetMask, SubnetMask);
                bool gatewayChanged = !Check(m_terminal.DefaultGateway, DefaultGateway);
                if (ipChanged || dns1Changed || dns2Changed || subnetChanged || gatewayChanged) return true;

                return false;
            }
        }

        /// <summary>
        /// Passed to the transfer service as the time to wait for the terminal's reply to the
        /// settings request.
        /// </summary>
        private readonly int TerminalIpSettingsAwaitResponseTimeout = TimeoutHelper.AwaitResponseTimeout30SecondsInMs;

        public TargetSettingsDialog(ITerminalInfo terminal)
        {
            // The can-execute lambda reads the current property values each time it is evaluated,
            // so it needs no terminal reference and is safe to create before m_terminal is
            // assigned.
            ConfirmButton = new RelayCommand(OnConfirmButtonClickedHandler, o => EnableConfirmButton);

            m_terminal = terminal;
            HeaderContent = CreateHeader();
            // Goes through the public setters, so the initial values also raise their change
            // notifications.
            InitializeTerminalNetworkProperties(terminal);
        }

        private ITerminalInfo GetIPSettings()
        {
            // All other terminal data is taken from the clone; only the six networking values are
            // overwritten with the edited ones.
            ITerminalInfo settings = ((ICloneable<ITerminalInfo>)m_terminal).Clone();
            settings.IpAddress = IpAddress;
            settings.Dns1 = Dns1;
            settings.Dns2 = Dns2;
            settings.SubnetMask = SubnetMask;
            settings.Dhcp = Dhcp;
            settings.DefaultGateway = DefaultGateway;

            return settings;
        }

        private bool Check(string current, string previous)
        {
            if (string.IsNullOrWhiteSpace(current) && string.IsNullOrWhiteSpace(previous)) return true;

            return (current != null ? current.Trim() : null) == (previous != null ? previous.Trim() : null);
        }

        private void InitializeTerminalNetworkProperties(ITerminalInfo terminal)
        {
            IpAddress = terminal.IpAddress;
            Dns1 = terminal.Dns1;
            Dns2 = terminal.Dns2;
            SubnetMask = terminal.SubnetMask;
            Dhcp = terminal.Dhcp;
            DefaultGateway = terminal.DefaultGateway;
        }

        private void TryToSetIPNetworks()
        {
            var tds = ServiceLocator.GetService<ITransferService>();
            // Progress<T> posts to the synchronization context captured here, so when this runs on
            // the UI thread the message box is shown there. Only Error and TimedOut results are
            // reported; other statuses are ignored.
            var taskCompletionProgress = new Progress<TransferResult>(r =>
            {
                if (r.Status == TransferStatus.Error || r.Status == TransferStatus.TimedOut)
                {
                    MessageBox.Show($"{r.Status}, {r.Message}");
                }
            });

            // The request is addressed to the terminal's current address from m_terminal, not the
            // edited one, since the new settings are not in effect until the terminal applies
            // them.
            tds.SetTerminalIpSettings(m_terminal.IpAddress, GetIPSettings(), TerminalIpSettingsAwaitResponseTimeout, taskCompletionProgress);
        }

        private Header CreateHeader()
        {
            return new Header
            {
                ImageSrc = PanelIconResources.GetIconTemplate("NetworkConnection_16x16"),
                Title = TransferTexts.TargetSettings_Title,
                Subtitle = TransferTexts.TargetSettings_Subtitle,
                CloseWindow = CloseButton
            };
        }

        private void OnConfirmButtonClickedHandler(object obj)
        {
            if (SettingsChanged)
            {
                TryToSetIPNetworks();
                // The dispatched action carries m_terminal's address, which this class never
                // modifies, so it is the address the terminal had when the dialog opened.
                Dispatch.Invoke(new IpAddressUpdatedAction() { IpAddress = m_terminal.IpAddress });
            }

            // Closing happens whether or not anything was sent, so confirming with no changes just
            // dismisses the dialog.
            CloseButton.Execute(null);
        }
    }
}
