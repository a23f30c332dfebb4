/*
 * LED blink rates run from AlwaysOn (0) through Slower (6). The aliases L1 to L6 and Off reuse
 * those values instead of adding new ones.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
    public enum LedFrequency
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        AlwaysOn,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        Fastest, 
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        Faster, 
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        Fast, 
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        Normal,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        Slow,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        Slower,

        // The LED's own names: L1 (fastest) to L6 (slowest), Off for no blinking.
        L1 = Fastest,
        /// <summary>
        /// Each alias takes its target's value: L1 = Fastest = 1, L2 = 2, and so on up to L6 =
        /// Slower = 6.
        /// </summary>
        L2 = Faster,
        L3 = Fast,
        L4 = Normal,
        L5 = Slow,
        L6 = Slower,
        /// <summary>
        /// Off is 0, the same value as AlwaysOn, so a switch cannot have a case for both names, and
        /// Enum.ToString on 0 may return either one.
        /// </summary>
        Off = AlwaysOn,
    }
}
