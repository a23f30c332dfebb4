namespace Peldevio.ApplicationFramework.Interfaces
{
    // Zusammenfassung:
    //     Specifies the graphics interpolation algorithm to use.
    public enum InterpolationHint
    {
        /// <summary>
        /// The explicit values 0 to 4 keep passed or stored numbers stable.
        /// </summary>
        InterpolationHintDefault = 0,
        InterpolationHintNearestNeighbor = 1,
        InterpolationHintBilinear = 2,
        InterpolationHintAveraging = 3,
        InterpolationHintBicubic = 4,
    }
}
