/*
 * Holds a terminal's identity, runtime version, network settings, project and protocol
 * capabilities as one mutable value object. Callers fill it through property setters or copy
 * another instance with the copy constructor or AssignValues, which write each listed field
 * through its property. Clone gives a separate object with the same field values, and Equals and
 * GetHashCode let instances be compared and used as dictionary or set keys. The protocol version
 * and the two communication-server flags can be set only from inside this assembly.
 */
using System.Runtime.CompilerServices;

using Transfer.Attributes;
using Transfer.Utilities;
namespace Transfer.Communication
{
    public sealed class TerminalInfo : ITerminalInfo, ICloneable<ITerminalInfo>
    {
        #region private fields

        private PlatformIdentity platformIdentity;
        private string rtVersion;
        private string deviceDescription;
        private string terminalType;
        private string macAddress;
        private bool dhcp;
        private string ipAddress;
        private string subnetMask;
        private string defaultGateway;
        private string dns1;
        private string dns2;
        private string project;
        private string downloadServerAddress;
        private System.Version protocolVersion;
        private bool supportsStartCommunicationServer = false;
        private bool supportsStopCommunicationServer = false;

        #endregion private fields

        public TerminalInfo()
        {

        }
        /// <summary>
        /// Copies the source's values through AssignValues, so a null source throws a
        /// NullReferenceException.
        /// </summary>
        public TerminalInfo(TerminalInfo value)
        {
            AssignValues(value);
        }

        #region Methods

        /// <summary>
        /// Overwrites the listed fields from the source one by one through the properties; it does
        /// not reset the other fields. Because the code runs inside this class, it can also use the
        /// internal setters of ProtocolVersion and the two capability flags.
        /// </summary>
        public void AssignValues(TerminalInfo value)
        {
            TargetPlatform = value.TargetPlatform;
            RTVersion = value.RTVersion;
            Description = value.Description;
            TerminalType = value.TerminalType;
            MacAddress = value.MacAddress;
            Dhcp = value.Dhcp;
            IpAddress = value.IpAddress;
            SubnetMask = value.SubnetMask;
            DefaultGateway = value.DefaultGateway;
            Dns1 = value.Dns1;
            Dns2 = value.Dns2;
            this.Project = value.Project;
            ProtocolVersion = value.ProtocolVersion;
            SupportsStartCommunicationServer = value.SupportsStartCommunicationServer;
            SupportsStopCommunicationServer = value.SupportsStopCommunicationServer;
        }

        /// <summary>
        /// MemberwiseClone copies every field, DownloadServerAddress included, in one step. Strings
        /// and the System.Version are immutable, so sharing them does no harm. A reference-typed
        /// field would still be shared by both objects.
        /// </summary>
        public ITerminalInfo Clone()
        {
            return (ITerminalInfo)MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            // The 'as' cast makes null, or an object of another type, fail the first check, so
            // Equals returns false instead of throwing.
            var second = obj as TerminalInfo;

            return (second != null)
                && (second.TargetPlatform == this.TargetPlatform)
                && (second.RTVersion == RTVersion)
                && (second.Description == Description)
                && (second.TerminalType == TerminalType)
                && (second.MacAddress == MacAddress)
                && (second.Dhcp == Dhcp)
                && (second.IpAddress == IpAddress)
                && (second.SubnetMask == SubnetMask)
                && (second.DefaultGateway == DefaultGateway)
                && (second.Dns1 == Dns1)
                && (second.Dns2 == Dns2)
                && (second.Project == this.Project)
                && (second.ProtocolVersion == ProtocolVersion)
                && (second.SupportsStartCommunicationServer == SupportsStartCommunicationServer)
                && (second.SupportsStopCommunicationServer == SupportsStopCommunicationServer);
        }

        /// <summary>
        /// Equal objects always have the same MacAddress, so hashing only that field keeps this
        /// consistent with Equals. A null MacAddress hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return MacAddress?.GetHashCode() ?? 0;
        }

        #endregion Methods

        #region Properties

        public PlatformIdentity TargetPlatform { get => platformIdentity; set => platformIdentity = value; }
        public string RTVersion { get => rtVersion; set => rtVersion = value; }
        public string Description { get => deviceDescription; set => deviceDescription = value; }
        public string TerminalType { get => terminalType; set => terminalType = value; }
        public string MacAddress { get => macAddress; set => macAddress = value; }
        public bool Dhcp { get => dhcp; set => dhcp = value; }
        public string IpAddress { get => ipAddress; set => ipAddress = value; }
        public string SubnetMask { get => subnetMask; set => subnetMask = value; }
        public string DefaultGateway { get => defaultGateway; set => defaultGateway = value; }
        public string Dns1 { get => dns1; set => dns1 = value; }
        public string Dns2 { get => dns2; set => dns2 = value; }
        public string Project { get => project; set => project = value; }
        public string DownloadServerAddress { get => downloadServerAddress; set => downloadServerAddress = value; }
        /// <summary>
        /// The internal setter means only code in this assembly can record the negotiated protocol
        /// version.
        /// </summary>
        public System.Version ProtocolVersion { get => protocolVersion; internal set => protocolVersion = value; }
        /// <summary>
        /// The attribute links this flag to a minimum protocol version. The flag stays false unless
        /// code in this assembly sets it.
        /// </summary>
        [RequiredProtocolVersion("2.0.0.0", "This is to support start of communication server without exiting the iX Runtime. This was added in iX 1.4")]
        public bool SupportsStartCommunicationServer { get => supportsStartCommunicationServer; internal set => supportsStartCommunicationServer = value; }
        [RequiredProtocolVersion("2.0.0.0", "This is to support stop of communication server without exiting the iX Runtime")]
        public bool SupportsStopCommunicationServer { get => supportsStopCommunicationServer; internal set => supportsStopCommunicationServer = value; }
        #endregion Properties
    }
}
