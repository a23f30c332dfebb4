namespace Transfer.Communication
{
    /// <summary>
    /// A terminal found on the network: its type, versions, network settings and project.
    /// </summary>
    public interface ITerminalInfo
    {
        PlatformIdentity TargetPlatform { get; set; }

        string RTVersion { get; set; }

        string Description { get; set; }

        string TerminalType { get; set; }

        string MacAddress { get; set; }

        bool Dhcp { get; set; }

        string IpAddress { get; set; }

        string SubnetMask { get; set; }

        string DefaultGateway { get; set; }

        string Dns1 { get; set; }

        string Dns2 { get; set; }

        string Project { get; set; }

        string DownloadServerAddress { get; set; }

        System.Version ProtocolVersion { get; }

        bool SupportsStartCommunicationServer { get; }

        bool SupportsStopCommunicationServer { get; }
    }
}
