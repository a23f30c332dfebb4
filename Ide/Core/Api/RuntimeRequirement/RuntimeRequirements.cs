using System.Collections.Generic;

namespace Core.Api.RuntimeRequirement
{
    /// <summary>
    /// What one provider needs on the panel; a null list stands for none.
    /// </summary>
    public sealed class RuntimeRequirements
    {
        public RuntimeRequirements(SerialPortRequirement[] serialPorts, ServerPortRequirement[] serverPorts)
            : this(serialPorts, serverPorts, null, null)
        {
        }

        public RuntimeRequirements(SerialPortRequirement[] serialPorts, ServerPortRequirement[] serverPorts,
            ReverseProxySetting[] reverseProxySettings, ICertificateSetting[] certificates)
        {
            SerialPorts = serialPorts ?? new SerialPortRequirement[0];
            ServerPorts = serverPorts ?? new ServerPortRequirement[0];
            ReverseProxySettings = reverseProxySettings ?? new ReverseProxySetting[0];
            Certificates = certificates ?? new ICertificateSetting[0];
        }

        public IReadOnlyCollection<SerialPortRequirement> SerialPorts { get; }

        public IReadOnlyCollection<ServerPortRequirement> ServerPorts { get; }

        public IReadOnlyCollection<ReverseProxySetting> ReverseProxySettings { get; }

        public IReadOnlyCollection<ICertificateSetting> Certificates { get; }
    }
}
