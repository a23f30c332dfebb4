namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    /// <summary>
    /// The window messages the keyboard helper sends to the on-screen keyboard program (OnScreenKeyboardPC.exe).
    /// </summary>
    public enum KeyboardProcessMessages
    {
        /// <summary>
        /// Shows or hides the keyboard (the wParam says which); first message of the application range (WM_APP + 1).
        /// </summary>
        FirstTimeActivation = 0x8001
    }
}
