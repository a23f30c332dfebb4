// Stand-in for Userland.Packaging.Metadata's shared requirement classes (time, network, hardware, operating system): plain data.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Userland.Packaging.Metadata
{
    public class TimeRequirements
    {
        public TimeSynchronizationRequirements Synchronization { get; set; }
    }

    public class TimeSynchronizationRequirements
    {
        public bool? Enabled { get; set; }

        public string Server { get; set; }

        public int? UpdateInterval { get; set; }
    }

    public class NetworkRequirements
    {
        public IList<ReverseProxySetting> ReverseProxy { get; set; }

        public IList<NetworkPortRequirement> Ports { get; set; }

        public IDictionary<int, NetworkInterfaceRequirements> Interfaces { get; set; }
    }

    public class ReverseProxySetting
    {
        public string Address { get; set; }

        public string Path { get; set; }

        public bool ProxyAuthentication { get; set; }
    }

    public class NetworkInterfaceRequirements
    {
        public bool? Dhcp { get; set; }

        public string IPAddress { get; set; }

        public string SubnetMask { get; set; }

        public string DefaultGateway { get; set; }

        public string PrimaryDnsServer { get; set; }

        public string SecondaryDnsServer { get; set; }
    }

    public enum NetworkPortProtocol
    {
        Tcp,
        Udp,
    }

    public class NetworkPortRequirement
    {
        public NetworkPortNumberRequirement Port { get; set; }

        public NetworkPortProtocol Protocol { get; set; }

        public IList<Types.NetworkInterface> Interface { get; set; }
    }

    public class NetworkPortNumberRequirement
    {
        public int Number { get; set; }

        public int? EndOfRange { get; set; }
    }

    public class HardwareRequirements
    {
        public Architecture CpuArchitecture { get; set; }

        public DisplayRequirements Display { get; set; }

        public bool SdCard { get; set; }

        public string BrandId { get; set; }

        public PowerSavingRequirements PowerSaving { get; set; }

        public SerialPortRequirements SerialPorts { get; set; }
    }

    public class DisplayRequirements
    {
        public Types.DisplayRotation Rotation { get; set; }

        public DisplayResolution Resolution { get; set; }
    }

    /// <summary>
    /// The minimum display resolution; the IDE sets no value on it.
    /// </summary>
    public class DisplayResolution
    {
    }

    public class PowerSavingRequirements
    {
        public PowerSavingDisplayRequirements Display { get; set; }
    }

    public class PowerSavingDisplayRequirements
    {
        public bool? Enabled { get; set; }

        public int? TimeoutSeconds { get; set; }
    }

    public class SerialPortRequirements
    {
        public bool? ReserveAll { get; set; }

        public IDictionary<int, Types.SerialPortType> PortTypes { get; set; }
    }

    public class OperatingSystemRequirement
    {
        public Types.OperatingSystem System { get; set; }

        public string Version { get; set; }
    }
}
