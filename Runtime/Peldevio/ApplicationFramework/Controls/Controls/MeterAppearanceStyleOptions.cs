namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// How much of a circle a meter's scale covers.
    /// </summary>
    public enum MeterAppearanceStyleOptions
    {
        Full,
        Half,
        Quarter,

        // The name the IDE's circular meter gives its default appearance.
        Style0 = Full,

        // A 270 degree arc, as the VU meter of the older designer shows.
        Circular270Degree = 3
    }
}
