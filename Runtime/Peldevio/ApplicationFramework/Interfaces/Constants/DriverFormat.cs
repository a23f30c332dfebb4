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

        // The names the project factory's driver check uses: a Gen2 driver, and the older (MPD) one.
        Gen2Format = GEN2,
        LegacyFormat = MPD,
        /// <summary>
        /// Formats older driver files store; the driver converters compare the stored text with
        /// them.
        /// </summary>
        Relational = 4,

        Localized = 5,

        FBWS = 6,

        // Names the driver file info reads from a driver file's format attribute.
        ExternalDriver = 7,

        DevNet = 8,
        Natural32bit,

        Mobile = 10,
    }
}
