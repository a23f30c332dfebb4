namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    /// <summary>
    /// Sizes shared by the screen editor's element tools.
    /// </summary>
    public static class PeldevioElement
    {
        /// <summary>
        /// Side of the square the select tool lays around a clicked point.
        /// </summary>
        public const double ToolboxSelectRectSize = 1;
    }
}
