namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Where the alarm indicator stands on the main screen.
    /// </summary>
    public enum AlarmIconPosition
    {
        /// <summary>Top left corner</summary>
        TopLeft,
        /// <summary>Top left corner</summary>
        LeftCorner = TopLeft,
        /// <summary>Top, in the middle</summary>
        TopMiddle,
        /// <summary>Top right corner</summary>
        TopRight,
        /// <summary>In the centre</summary>
        MiddleCenter,
        /// <summary>In the centre</summary>
        Center = MiddleCenter,
        /// <summary>Bottom left corner</summary>
        BottomLeft,
        /// <summary>Bottom, in the middle</summary>
        BottomMiddle,
        /// <summary>Bottom right corner</summary>
        BottomRight
    }
}
