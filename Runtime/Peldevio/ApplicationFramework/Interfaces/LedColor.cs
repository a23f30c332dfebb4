/*
 * LED colours numbered Off 0 through RedGreen 3, each one marked as always browsable in the
 * editor.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
    public enum LedColor
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        Off,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        Green,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        Red,
        /// <summary>
        /// Yellow below has the same value 3 as RedGreen, so converting 3 back to a name may give
        /// either one.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        RedGreen,
        /// <summary>Red and green lit together.</summary>
        Yellow = RedGreen,
    }
}
