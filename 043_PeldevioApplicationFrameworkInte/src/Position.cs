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
        Top
    }
}
