// Stand-in for Userland.Packaging.Metadata.Types (the manifest's enumerations): the members the IDE names.
namespace Userland.Packaging.Metadata.Types
{
    public enum OperatingSystem
    {
        Windows,
        WindowsCE,
    }

    public enum NetworkInterface
    {
        eth0,
    }

    public enum SerialPortType
    {
        Rs232,
        Rs422,
        SmartCard,
        Rs232Left,
        Rs232Right,
    }

    /// <summary>
    /// The display rotation a package needs; the IDE names no member.
    /// </summary>
    public enum DisplayRotation
    {
    }
}
