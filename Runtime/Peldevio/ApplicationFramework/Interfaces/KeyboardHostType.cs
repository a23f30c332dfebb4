namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum KeyboardHostType
    {
        /// <summary>
        /// Starts at 1, so a default value of 0 matches no member.
        /// </summary>
        PeldevioOnScreenKeyboard = 1,
        SoftwareInputPanel = 2,
        /// <summary>
        /// The runtime's own on-screen keyboard (the default of a keyboard layout).
        /// </summary>
        SoftKeyboard = PeldevioOnScreenKeyboard
    }
}
