namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout
{
    /// <summary>
    /// Two directions of a line toward or from a point.
    /// </summary>
    public enum PointInLine
    {
        /// <summary>
        /// Start point.
        /// </summary>
        Start = 0,

        /// <summary>
        /// End point.
        /// </summary>
        End = 1
    }
}
