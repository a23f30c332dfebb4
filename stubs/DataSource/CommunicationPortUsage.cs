// Stand-in for the controller drivers' port usage interfaces (CommunicationPortUsage): the ports a driver object reports to the IDE.
namespace CommunicationPortUsage
{
    /// <summary>
    /// The serial, TCP server and UDP server ports a controller driver uses.
    /// </summary>
    public interface ICommunicationPortUsage
    {
        int[] AssignedSerialPorts { get; }

        int[] AssignedTcpServerPorts { get; }

        int[] AssignedUdpServerPorts { get; }

        bool SupportsDynamicSerialPortAssignment { get; }
    }

    /// <summary>
    /// A driver that also reports the mode of each serial port it uses.
    /// </summary>
    public interface ICommunicationPortUsage1 : ICommunicationPortUsage
    {
        SerialPortSetup[] AssignedSerialPortSetups { get; }
    }

    /// <summary>
    /// One serial port and the name of its mode (a serial port type's member name).
    /// </summary>
    public class SerialPortSetup
    {
        public int Port { get; set; }

        public string Mode { get; set; }
    }
}
