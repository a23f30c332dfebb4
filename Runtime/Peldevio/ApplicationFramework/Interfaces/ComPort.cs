namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Comport setting in PrintSetting file
    /// </summary>
    public enum ComPort
    {
        /// <summary>
        /// COM1 
        /// </summary>
        COM1 = 0,

        /// <summary>
        /// COM2 
        /// </summary>
        COM2 = 1,

        /// <summary>
        /// COM3 
        /// </summary>
        COM3 = 2,

        /// <summary>
        /// COM4 
        /// </summary>
        COM4 = 3,

        /// <summary>
        /// COM5 and COM8, the further serial ports of a panel (see ComPortHelper)
        /// </summary>
        Com5 = 4,
        Com8 = 5,

        // The names ComPortHelper uses for the ports above
        Com1 = COM1,
        Com2 = COM2,
        Com3 = COM3,
        Com4 = COM4,
    }
}
