namespace Peldevio.ApplicationFramework.Interfaces.SystemRequirements
{
    /// <summary>
    /// The mode the project's system requirements ask of a serial port; stored by its text
    /// (SerialPortTypeExtensions) and listed in this order in the serial ports page.
    /// </summary>
    public enum SerialPortType
    {
        None,
        RS232,
        RS422,
        RS422MP,
        RS485,

        // Port types of the manifest that the system requirements name; explicit values.
        SmartCard = 5,
        Rs232Left = 6,
        Rs232Right = 7,

        // RS-485 with RTS control and full duplex, which the old project settings import maps
        // to; explicit values chosen here.
        Rs485Rts = 8,
        Rs485Fd = 9,
    }
}
