namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Angles are in degrees, counter-clockwise from Right, for example Top = 90. None uses
    /// int.MinValue so it cannot be confused with any angle.
    /// </summary>
    public enum ShadowAngle
    {
        None = int.MinValue,
        Left = 180,
        UpperLeft = 135,
        Top = 90,
        UpperRight = 45,
        Right = 0,
        LowerRight = 315,
        Bottom = 270,
        LowerLeft = 225,
        /// <summary>
        /// The name the appearance adapters use for None
        /// </summary>
        NoShadow = None
    }
}
