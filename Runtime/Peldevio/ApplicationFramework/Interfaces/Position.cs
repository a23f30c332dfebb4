using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum Position
    {
        /// <summary>
        /// EnumDisplayName supplies the shown text. Bottom has value 0.
        /// </summary>
        [EnumDisplayName("Bottom")]
        Bottom,
        [EnumDisplayName("Left")]
        Left,
        [EnumDisplayName("Right")]
        Right,
        [EnumDisplayName("Top")]
        Top,

        // The names the tag monitor uses for the same sides.
        BOTTOM = Bottom,
        LEFT = Left,
        RIGHT = Right,
        TOP = Top
    }
}
