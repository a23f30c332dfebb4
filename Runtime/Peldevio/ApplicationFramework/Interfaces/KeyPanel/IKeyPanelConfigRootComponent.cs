using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces.KeyPanel
{
    /// <summary>
    /// The project's key panel settings.
    /// </summary>
    public interface IKeyPanelConfigRootComponent
    {
        /// <summary>
        /// The time a key is held before it repeats.
        /// </summary>
        int KeyDelayTimeout { get; set; }

        /// <summary>
        /// The time between the repeats of a held key.
        /// </summary>
        int KeyRepeatTime { get; set; }

        /// <summary>
        /// The width of the cursor that marks the selected object.
        /// </summary>
        int RuntimeCursorWidth { get; set; }

        /// <summary>
        /// The colour of the cursor that marks the selected object.
        /// </summary>
        Color RuntimeCursorColor { get; set; }

        /// <summary>
        /// The characters of the keys C1 to C4.
        /// </summary>
        string SpecialCharactersC1C4 { get; set; }
    }
}
