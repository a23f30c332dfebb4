namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Whether complex-script shaping (Uniscribe) is turned on. A keyboard layout file states
    /// whether its layout needs it; names on one line are the same mode.
    /// </summary>
    public enum UniscribeModes
    {
        /// <summary>The setting of the operating system is left as it is.</summary>
        OSDecides = 0,
        Unknown = OSDecides,

        Enabled = 1,
        NeedsUniscribe = Enabled,

        Disabled = 2,
        NotNeedsUniscribe = Disabled
    }
}
