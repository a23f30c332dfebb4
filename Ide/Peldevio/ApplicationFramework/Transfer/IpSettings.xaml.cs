/*
 * A modal dialog for editing per-port network settings. The window binds to an
 * IpSettingsViewModel, whose PortInfos list is built from a dictionary mapping port numbers to
 * names. Pressing OK asks the view model to validate and normalize every port. Only when that
 * succeeds does the window set DialogResult to true and close, so the edited PortInfo objects hold
 * the accepted values. An invalid entry raises an error message box and keeps the dialog open, and
 * pressing the left mouse button on the window drags it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Core.Api.DI;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Transfer.TargetDescription;

namespace Peldevio.ApplicationFramework.Transfer
{
    public partial class IpSettings : Window
    {
        #region Private fields

        /// <summary>
        /// Set by the view model constructor, or by TerminalInfo. A window built with the
        /// parameterless constructor and given no terminal has no view model, so OK would fail there.
        /// </summary>
        private IpSettingsViewModel m_ViewModel;

        #endregion

        #region Public properties

        #endregion

        #region Constructors

        public IpSettings()
        {
            InitializeComponent();
            this.MakeMainWindowOwner();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML is loaded before the view model
        /// becomes the data context its bindings resolve against.
        /// </summary>
        public IpSettings(IpSettingsViewModel viewModel)
        : this()
        {
            m_ViewModel = viewModel;
            DataContext = m_ViewModel;
        }

        #endregion

        #region Business logic

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            // A failed check has already shown its own error box, so returning here leaves the
            // dialog open for correction. Ports checked before the failing one have already been
            // rewritten.
            if (!m_ViewModel.ValidateInput())
                return;

            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Wired to the window's MouseLeftButtonDown, so pressing the left button anywhere a child
        /// control does not handle it starts a window drag.
        /// </summary>
        private void OnDragStart(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            DragMove();
        }

        #endregion
    }

    public class IpSettingsViewModel : NotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// PortInfos stays null with this constructor.
        /// </summary>
        public IpSettingsViewModel()
        {
        }

        public IpSettingsViewModel(IDictionary<int, string> portNames)
        {
            PortInfos = new List<PortInfo>();
            // Adds one PortInfo per entry, in the dictionary's enumeration order, keeping the key
            // as the port number. An entry whose name is exactly "SMSC95001" (case-sensitive) gets
            // no PortInfo, so it is never shown or validated.
            foreach (int key in portNames.Keys)
            {
                var portName = portNames[key];
                if (portName.Equals("SMSC95001")) continue;
                PortInfos.Add(new PortInfo(key, portName));
            }
        }

        #endregion

        #region Public properties

        public List<PortInfo> PortInfos { get; }

        #endregion

        #region Private fields

        private IMessageBoxServiceIde m_MessageBoxService;

        #endregion

        #region Business logic

        /// <summary>
        /// Resolved from the service container on first use, which only happens once a validation
        /// fails.
        /// </summary>
        private IMessageBoxServiceIde MessageBox
        {
            get
            {
                if (m_MessageBoxService == null)
                    m_MessageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceIde>();
                return m_MessageBoxService;
            }
        }

        /// <summary>
        /// Walks the ports in list order. DHCP ports have every static field blanked, and static
        /// ports are parsed and rewritten in canonical form. The walk stops at the first invalid
        /// port, so later ports are untouched while earlier ones stay modified. An empty list
        /// returns true.
        /// </summary>
        public bool ValidateInput()
        {
            foreach (PortInfo portInfo in PortInfos)
            {
                if (portInfo.Dhcp)
                {
                    ClearIpSettings(portInfo);
                    continue;
                }

                if (!ValidateIPAddresses(portInfo))
                    return false;
            }

            return true;
        }

        private void ClearIpSettings(PortInfo portInfo)
        {
            portInfo.IpAddress = string.Empty;
            portInfo.SubnetMask = string.Empty;
            portInfo.DefaultGateway = string.Empty;
            portInfo.Dns1 = string.Empty;
            portInfo.Dns2 = string.Empty;
        }

        private bool ValidateIPAddresses(PortInfo portInfo)
        {
            string correctedIpString;

            if (!ValidateIPAddress(portInfo.IpAddress, TextsIde.IPSettings_IPAddress, out correctedIpString))
                return false;
            portInfo.IpAddress = correctedIpString;

            if (!ValidateIPAddress(portInfo.SubnetMask, TextsIde.IPSettings_SubnetMask, out correctedIpString))
                return false;
            portInfo.SubnetMask = correctedIpString;

            // Reset so that a skipped empty field is stored as empty rather than taking the
            // previous field's corrected value. The optional gateway and DNS fields are parsed
            // only when non-empty, and a null one becomes empty.
            correctedIpString = string.Empty;
            if (!string.IsNullOrEmpty(portInfo.DefaultGateway) && !ValidateIPAddress(portInfo.DefaultGateway, TextsIde.IPSettings_DefaultGateway, out correctedIpString))
                return false;
            portInfo.DefaultGateway = correctedIpString;

            correctedIpString = string.Empty;
            if (!string.IsNullOrEmpty(portInfo.Dns1) && !ValidateIPAddress(portInfo.Dns1, TextsIde.IPSettings_DNS1, out correctedIpString))
                return false;
            portInfo.Dns1 = correctedIpString;

            correctedIpString = string.Empty;
            if (!string.IsNullOrEmpty(portInfo.Dns2) && !ValidateIPAddress(portInfo.Dns2, TextsIde.IPSettings_DNS2, out correctedIpString))
                return false;
            portInfo.Dns2 = correctedIpString;

            return true;
        }

        /// <summary>
        /// Returns the canonical text through the out parameter. When parsing fails it returns
        /// empty and shows a message naming the field. TryParse also accepts IPv6 text, so such
        /// values pass as well.
        /// </summary>
        private bool ValidateIPAddress(string ipString, string field, out string ipStringCorrected)
        {
            ipStringCorrected = string.Empty;
            IPAddress ipAddress;
            if (IPAddress.TryParse(ipString, out ipAddress))
            {
                ipStringCorrected = ipAddress.ToString();
                return true;
            }

            MessageBox.Show(string.Format(TextsIde.InvalidIPAddress, field), TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
            return false;
        }

        #endregion
    }
}
