namespace Peldevio.ApplicationFramework.Interfaces.Constants
{
    /// <summary>
    /// Driver Format
    /// for reading from the port.
    /// </summary>
    public enum DriverFormat
    {
        /// <summary>
        /// Zero is the default for an unset field of this enum.
        /// </summary>
        NONE = 0,

        MPD = 1,

        GEN2 = 2,

        Gen2 = GEN2,

        /// <summary>
        /// A ForceIO driver; a Gen2 driver of the same protocol name replaces it.
        /// </summary>
        ForceIO = 3,

        Natural32bit,
    }
}
