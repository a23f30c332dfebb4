using System.Collections.Generic;
using Peldevio.ApplicationFramework.Transfer.TargetDescription;

namespace Peldevio.ApplicationFramework.Transfer
{
    /// <summary>
    /// The IP settings dialog opened on one terminal of the transfer window's list: the terminal's
    /// single network port is edited.
    /// </summary>
    public partial class IpSettings
    {
        private TerminalInfo m_TerminalInfo;

        /// <summary>
        /// Set before showing: the dialog edits the terminal's port. Read after OK: a new
        /// TerminalInfo with the edited port settings; the one set is left as it was, so the
        /// caller can tell what changed.
        /// </summary>
        public TerminalInfo TerminalInfo
        {
            get
            {
                if (m_TerminalInfo == null || m_ViewModel == null || m_ViewModel.PortInfos.Count == 0)
                {
                    return m_TerminalInfo;
                }
                PortInfo port = m_ViewModel.PortInfos[0];
                return new TerminalInfo
                {
                    MacAddress = m_TerminalInfo.MacAddress,
                    Dhcp = port.Dhcp,
                    IpAddress = port.IpAddress,
                    SubnetMask = port.SubnetMask,
                    DefaultGateway = port.DefaultGateway,
                    Dns1 = port.Dns1,
                    Dns2 = port.Dns2,
                    Description = m_TerminalInfo.Description,
                    TerminalType = m_TerminalInfo.TerminalType,
                    Project = m_TerminalInfo.Project,
                    Foreground = m_TerminalInfo.Foreground,
                    Age = m_TerminalInfo.Age
                };
            }
            set
            {
                m_TerminalInfo = value;
                m_ViewModel = new IpSettingsViewModel(new Dictionary<int, string> { { 0, value.Description ?? string.Empty } });
                foreach (PortInfo port in m_ViewModel.PortInfos)
                {
                    port.Dhcp = value.Dhcp;
                    port.IpAddress = value.IpAddress;
                    port.SubnetMask = value.SubnetMask;
                    port.DefaultGateway = value.DefaultGateway;
                    port.Dns1 = value.Dns1;
                    port.Dns2 = value.Dns2;
                }
                DataContext = m_ViewModel;
            }
        }
    }
}
