namespace Peldevio.ApplicationFramework.Common.ProgressBar
{
    /// <summary>
    /// Defines the progress bar's gradient background style.
    /// </summary>
    public enum GradientStyle
    {
        /// <summary>
        /// A normal gradient background, gradient (color1 to color2) from maximum of 80 pixels on all sides.
        /// </summary>
        Normal,

        /// <summary>
        /// A mid background gradient, gradient (color1 to color2 to color1) from top to middle and middle to bottom.
        /// </summary>
        Middle,

        /// <summary>
        /// The gradient runs one way only, from the left edge to the right.
        /// </summary>
        RightOnly
    }
}
