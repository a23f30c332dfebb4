namespace Peldevio.ApplicationFramework.Interfaces.SystemRequirements
{
    /// <summary>
    /// A UDP server port (or port range) the project needs on the panel.
    /// </summary>
    public class UdpServerPortRequirement : IServerPortRequirement
    {
        public int Number { get; set; }

        public int? EndOfRange { get; set; }

        public Userland.Packaging.Metadata.NetworkPortProtocol NetworkProtocol
        {
            get { return Userland.Packaging.Metadata.NetworkPortProtocol.Udp; }
        }
    }
}
