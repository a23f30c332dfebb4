using System.Collections.Generic;
using System.Net.Sockets;

namespace Core.Api.RuntimeRequirement
{
    /// <summary>
    /// A TCP or UDP port a provider listens on, on the given network interfaces (none given: the
    /// panel's default). Two requirements are equal when protocol and port are.
    /// </summary>
    public sealed class ServerPortRequirement
    {
        public ServerPortRequirement(ProtocolType protocolType, int portNumber, params NetworkInterface[] interfaces)
        {
            ProtocolType = protocolType;
            PortNumber = portNumber;
            Interfaces = interfaces ?? new NetworkInterface[0];
        }

        public ProtocolType ProtocolType { get; }

        public int PortNumber { get; }

        public IReadOnlyCollection<NetworkInterface> Interfaces { get; }

        public override bool Equals(object obj)
        {
            return obj is ServerPortRequirement other && other.ProtocolType == ProtocolType && other.PortNumber == PortNumber;
        }

        public override int GetHashCode()
        {
            return (PortNumber * 397) ^ (int)ProtocolType;
        }

        public override string ToString()
        {
            return $"{ProtocolType} {PortNumber}";
        }
    }
}
