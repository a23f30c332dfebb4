using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Indicates in which direction the fill effect goes.
    /// </summary>
    public enum FillDirection
    {
        /// <summary>
        /// No fill.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        None        = 0,
        /// <summary>
        /// From top to bottom.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        VerticalTopToBottom = 2,
        /// <summary>
        /// From bottom to top.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        VerticalBottomToTop = 12,
        /// <summary>
        /// From Middle to top to middle to bottom.(Match with RS-Logix)
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        VerticalWithMiddleStop = 4,
        /// <summary>
        /// From Middle to Bottom to Middle to Top.(Match with RS-Logix)
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        VerticalWithMiddleStopInverse = 5,
        /// <summary>
        /// From left to right.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        HorizontalLeftToRight = 6,
        /// <summary>
        /// From right to left.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        HorizontalRightToLeft = 8,
        /// <summary>
        /// From middle to left to middle to right.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        HorizontalWithMiddleStop = 9,
        /// <summary>
        /// From middle to right to middle to left.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        HorizontalWithMiddleStopInverse = 10,              
        /// <summary>
        /// From upper left corner to lower right corner.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        DiagonalTopLeftToBottomRight = 1,
        /// <summary>
        /// From upper right corner to lower left corner.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        DiagonalTopRightToBottomLeft = 3,
        /// <summary>
        /// From lower left corner to upper right corner.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        DiagonalBottomLeftToTopRight = 11,
        /// <summary>
        /// From lower right corner to upper left corner.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        DiagonalBottomRightToTopLeft = 13,
        /// <summary>
        /// From center of rectangle to the corners.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        Center = 7
    }
}
