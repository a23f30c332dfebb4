namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// File date and time property.
    /// </summary>
    public struct Filetime
    {
        /// <summary>
        /// File date lower order bits. Shows the number of 100-nanosecond intervals since January 1, 1601.
        /// </summary>
        public uint DateTimeLow;

        /// <summary>
        /// File date higher order bits. Shows the number of 100-nanosecond intervals since January 1, 1601.
        /// </summary>
        public uint DateTimeHigh;
    }
}
