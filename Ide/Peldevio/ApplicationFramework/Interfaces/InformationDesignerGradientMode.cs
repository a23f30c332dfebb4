namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the gradient modes used in the information designer.
    /// </summary>
    public enum InformationDesignerGradientMode
    {
        /// <summary>
        /// The numbers are stored values, so existing members must keep their numbers.
        /// </summary>
        None = 0,
        VertUp = 1,
        HorizLeft = 2,
        DownRight = 3,
        DownLeft = 4,
        UpRight = 5,
        UpLeft = 6,
        /// <summary>
        /// Center and the two axis-centered modes come after the directional ones.
        /// </summary>
        Center = 7,
        HorizCenter = 8,
        VertCenter = 9,
        /// <summary>
        /// The names the designer import compares the older designer's gradient text with.
        /// </summary>
        Direction45UpperRight = 10,
        Direction45UpperLeft = 11,
        Direction135LowerLeft = 12,
        Direction135LowerRight = 13,
        Vertically = 14,
        Horizontally = 15,
        Legacy = 16,
        Radial = 17,
        Direction45LegacyDirection = 18
    }
}
