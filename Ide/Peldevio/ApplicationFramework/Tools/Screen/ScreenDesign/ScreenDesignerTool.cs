namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    /// <summary>
    /// Names the screen designer gives the code generated for a screen.
    /// </summary>
    public static class ScreenDesignerTool
    {
        /// <summary>
        /// The generated screen's property that gives its extended view (security groups...).
        /// </summary>
        public const string ExtendedViewPropertyName = "ExtendedView";
    }
}
