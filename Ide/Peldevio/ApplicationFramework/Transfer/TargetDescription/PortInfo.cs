using Peldevio.ApplicationFramework.Common.Data;

namespace Peldevio.ApplicationFramework.Transfer.TargetDescription
{
    /// <summary>
    /// One panel network port as the IP settings dialog edits it: DHCP or a static address with
    /// subnet mask, gateway and two DNS servers. The dialog's check rewrites the fields in place,
    /// so each change is notified.
    /// </summary>
    public class PortInfo : NotifyPropertyChanged
    {
        private bool m_Dhcp;
        private string m_IpAddress;
        private string m_SubnetMask;
        private string m_DefaultGateway;
        private string m_Dns1;
        private string m_Dns2;

        public PortInfo(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public int Index { get; }

        public string Name { get; }

        public bool Dhcp
        {
            get { return m_Dhcp; }
            set { SetAndFirePropertyChanged(() => Dhcp, ref m_Dhcp, value); }
        }

        public string IpAddress
        {
            get { return m_IpAddress; }
            set { SetAndFirePropertyChanged(() => IpAddress, ref m_IpAddress, value); }
        }

        public string SubnetMask
        {
            get { return m_SubnetMask; }
            set { SetAndFirePropertyChanged(() => SubnetMask, ref m_SubnetMask, value); }
        }

        public string DefaultGateway
        {
            get { return m_DefaultGateway; }
            set { SetAndFirePropertyChanged(() => DefaultGateway, ref m_DefaultGateway, value); }
        }

        public string Dns1
        {
            get { return m_Dns1; }
            set { SetAndFirePropertyChanged(() => Dns1, ref m_Dns1, value); }
        }

        public string Dns2
        {
            get { return m_Dns2; }
            set { SetAndFirePropertyChanged(() => Dns2, ref m_Dns2, value); }
        }
    }
}
