namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Additional POWER_SET options
    /// </summary>
    public enum POWER_STATE_OPTIONS
    {
        /// <summary>
        /// Bit 0x1000 overlaps no POWER_STATE bit, so it can be ORed with a state.
        /// </summary>
        POWER_FORCE		= 0x00001000
    }
}
