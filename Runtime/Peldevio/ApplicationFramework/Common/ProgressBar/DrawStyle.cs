namespace Peldevio.ApplicationFramework.Common.ProgressBar
{
    /// <summary>
    /// Defines the progress bar drawing style.
    /// </summary>
    public enum DrawStyle
    {
        /// <summary>
        /// The progress bar will be drawn using a solid brush.
        /// </summary>
        Solid,
        
        /// <summary>
        /// The progress bar will be drawn using a gradient brush.
        /// </summary>
        Gradient,

        /// <summary>
        /// The progress bar will be drawn as a plain block of the bar colour.
        /// </summary>
        Block
    }
}
