using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Transfer
{
    /// <summary>
    /// One row of the transfer window's terminal list: the settings a terminal replied with, the
    /// colour it is shown in and how many polls ago it last replied.
    /// </summary>
    public class TerminalInfo
    {
        public string MacAddress { get; set; }
        public bool Dhcp { get; set; }
        public string IpAddress { get; set; }
        public string SubnetMask { get; set; }
        public string DefaultGateway { get; set; }
        public string Dns1 { get; set; }
        public string Dns2 { get; set; }
        public string Description { get; set; }
        public string TerminalType { get; set; }
        public string Project { get; set; }

        /// <summary>
        /// Black for a terminal the project can be sent to, grey otherwise.
        /// </summary>
        public Brush Foreground { get; set; }

        /// <summary>
        /// Polls since the terminal last replied; the window drops it past 3.
        /// </summary>
        public int Age { get; set; }
    }
}
