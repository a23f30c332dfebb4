namespace Peldevio.ApplicationFramework.Controls.Chart
{
    /// <summary>
    /// The axes of a chart.
    /// </summary>
    public enum AxisTypes
    {
        /// <summary>
        /// Numeric values are fixed explicitly, so stored values keep their meaning if members are
        /// reordered.
        /// </summary>
        X = 0,
        Y1 = 1,
        Y2 = 2,
    }
}
