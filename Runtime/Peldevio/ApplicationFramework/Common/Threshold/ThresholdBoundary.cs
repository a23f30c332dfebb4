namespace Peldevio.ApplicationFramework.Common.Threshold
{
    /// <summary>
    /// This enum decides which boundary we are setting in defined in our ThresholdComparer.
    /// </summary>
    public enum ThresholdBoundary
    {
        /// <summary>
        /// Represents the upper boundary.
        /// </summary>
        Upper,
        /// <summary>
        /// Represents the lower boundary.
        /// </summary>
        Lower
    }
}
