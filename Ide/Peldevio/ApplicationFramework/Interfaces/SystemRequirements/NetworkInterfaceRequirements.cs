namespace Peldevio.ApplicationFramework.Interfaces.SystemRequirements
{
    /// <summary>
    /// The settings the project needs on one network interface of the panel; null means not required.
    /// </summary>
    public class NetworkInterfaceRequirements
    {
        public bool? Dhcp { get; set; }

        public string IPAddress { get; set; }

        public string SubnetMask { get; set; }

        public string DefaultGateway { get; set; }

        public string PrimaryDnsServer { get; set; }

        public string SecondaryDnsServer { get; set; }
    }
}
