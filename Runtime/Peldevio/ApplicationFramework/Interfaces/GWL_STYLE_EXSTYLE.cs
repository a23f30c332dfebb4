namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Get/SetWindowLong index extended style
    /// </summary>
    public enum GWL_STYLE_EXSTYLE
    {
            
        /// <summary>
        /// Window does not take part in dragging, for example, for a window with a system menu.
        /// </summary>
        WS_EX_NODRAG = unchecked((int)0x40000000),

        /// <summary>
        /// Window transparent
        /// </summary>
        WS_EX_TRANSPARENT = 0x00000020,

        /// <summary>
        /// Window which has a modal dialog border
        /// </summary>
        WS_EX_DLGMODALFRAME = 0x00000001,

        /// <summary>
        /// Window placed above all non-topmost windows
        /// </summary>
        WS_EX_TOPMOST = 0x00000008
    }
}
