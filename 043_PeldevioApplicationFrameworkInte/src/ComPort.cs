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
    }
}
