namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This enum represents wether a device supports a Key Panel or not
    /// </summary>
    public enum KeyPanelSupport
    {
        /// <summary>
        /// Will only be returned if we failed to access the correct registry key in device
        /// </summary>
        Undefined,
        /// <summary>
        /// The device does not support Key Panel at all
        /// </summary>
        Unsupported,
        /// <summary>
        /// The device supports Key Panel (no matter if activated or not)
        /// </summary>
        Supported,

        // Other names the callers use for the same values.
        NotSupported = Unsupported,
        No = Unsupported,
        IsSupported = Supported,
        KeyPanelSupported = Supported,
        Yes = Supported,
        Native = Supported,
        Required = Supported,
        Visible = Supported,
        VirtualKeyboardAndHardKeys = Supported,
        OnlyHardKeys = Supported,
        Actions = Supported,
        All,
        Screen,
    }
}
