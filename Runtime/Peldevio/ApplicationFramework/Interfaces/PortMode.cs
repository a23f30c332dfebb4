namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum PortMode
    {
        rs422 = 0,
        rs485 = 1,
        rs232 = 2,
        Can = 3,
        /// <summary>
        /// Marks a port whose mode cannot be set.
        /// </summary>
        Nonconfigurable = 4,
        RS232 = rs232,
        /// <summary>
        /// Four-wire RS-422 with its line terminated, the name the generated project's port settings use.
        /// </summary>
        RS422_4WireTerminated = rs422,
        Rs485 = rs485,
        NotSupported = Nonconfigurable,
        /// <summary>
        /// RS-458 and two-wire RS-485, as a port's mode text names them.
        /// </summary>
        Rs458 = 5,
        Rs4852Lw = 6,
        /// <summary>
        /// The port is used for digital input and output; its mode is not set.
        /// </summary>
        PortInOut = 7,

        // Modes the older project's port settings name (OldSystemSettingsImporter); values chosen here.
        /// <summary>
        /// The port's mode is the first one the target terminal lists for it.
        /// </summary>
        InterfaceType = 8,
        RS485RtsControl = 9,
        RS485FullDuplex = 10
    }
}
