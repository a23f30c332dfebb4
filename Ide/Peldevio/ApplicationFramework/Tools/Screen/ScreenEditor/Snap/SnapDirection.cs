namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    /// <summary>
    /// The direction in witch to snap the mouse.
    /// </summary>
    public enum SnapDirection
    {
        /// <summary>
        /// Snap the mouse position to the vertical axis.
        /// </summary>
        Vertical,

        /// <summary>
        /// Snap the mouse position to the horizontal axis.
        /// </summary>
        Horizontal
    }
}
