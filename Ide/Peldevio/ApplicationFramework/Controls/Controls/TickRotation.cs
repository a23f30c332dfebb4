namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// How the ticks and scale texts of a circular scale turn along its arc.
    /// </summary>
    public enum TickRotation
    {
        Default,
        NoRotation,
        Normal,
        RotatedLeft,
        Tangent
    }
}
