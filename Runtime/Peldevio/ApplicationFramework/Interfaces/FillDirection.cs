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
        Center = 7,

        // The names the controls, brushes and generated screens use for the same fills.

        /// <summary>
        /// No fill: a solid colour.
        /// </summary>
        NONE = None,
        NotUsed = None,
        Solid = None,
        Biased = None,
        TO_NO_DIRECTION = None,
        /// <summary>
        /// From left to right.
        /// </summary>
        LeftToRight = HorizontalLeftToRight,
        LeftRight = HorizontalLeftToRight,
        Horizontal = HorizontalLeftToRight,
        HORIZONTAL = HorizontalLeftToRight,
        /// <summary>
        /// Fills named by their angle (clockwise from left to right): 0 degrees runs left to right,
        /// 225 degrees from the lower right corner to the upper left one.
        /// </summary>
        Degree0 = HorizontalLeftToRight,
        TO_RIGHT = HorizontalLeftToRight,
        Degree225 = DiagonalBottomRightToTopLeft,
        /// <summary>
        /// From right to left.
        /// </summary>
        RightToLeft = HorizontalRightToLeft,
        HorizontalMirrored = HorizontalRightToLeft,
        /// <summary>
        /// From top to bottom.
        /// </summary>
        TopToBottom = VerticalTopToBottom,
        Vertical = VerticalTopToBottom,
        ToBottom = VerticalTopToBottom,
        TopBottom = VerticalTopToBottom,
        Top = VerticalTopToBottom,
        TO_BOTTOM = VerticalTopToBottom,
        Down = VerticalTopToBottom,
        /// <summary>
        /// From bottom to top.
        /// </summary>
        BottomToTop = VerticalBottomToTop,
        FillUp = VerticalBottomToTop,
        VerticalMirrored = VerticalBottomToTop,
        /// <summary>
        /// Start colour at both sides, end colour in the middle.
        /// </summary>
        LeftObliqueHorizontal = HorizontalWithMiddleStop,
        HorizontalCenter = HorizontalWithMiddleStop,
        RightObliqueHorizontal = HorizontalWithMiddleStopInverse,
        LeftObliqueVertical = VerticalWithMiddleStop,
        RightObliqueVertical = VerticalWithMiddleStopInverse,
        VerticalCenter = VerticalWithMiddleStop,
        /// <summary>
        /// From upper left corner to lower right corner.
        /// </summary>
        ForwardDiagonal = DiagonalTopLeftToBottomRight,
        DiagonalForward = DiagonalTopLeftToBottomRight,
        DownwardDiagonal = DiagonalTopLeftToBottomRight,
        ToBottomRight = DiagonalTopLeftToBottomRight,
        TopLeftToBottomRight = DiagonalTopLeftToBottomRight,
        TopLeftBottomRight = DiagonalTopLeftToBottomRight,
        /// <summary>
        /// From upper right corner to lower left corner.
        /// </summary>
        BackwardDiagonal = DiagonalTopRightToBottomLeft,
        TopRightToBottomLeft = DiagonalTopRightToBottomLeft,
        DiagonalBackward = DiagonalTopRightToBottomLeft,
        /// <summary>
        /// From lower left corner to upper right corner.
        /// </summary>
        LeftUpDiagonal = DiagonalBottomLeftToTopRight,
        /// <summary>
        /// From the center outwards.
        /// </summary>
        FromCenter = Center,
        Ellipse = Center,
        /// <summary>
        /// Diagonal fills of the brushes: a right diagonal is stored as the left one with its
        /// colours swapped.
        /// </summary>
        DiagonalLeft = 14,
        DiagonalLeftCenter = 15,
        DiagonalRight = 16,
        RightDiagonal = DiagonalRight,
        DiagonalRightCenter = 17,
        /// <summary>
        /// Fills of the gradient painter: a triangle, two vertical halves, fills leaking from an
        /// edge, and a saturated vertical fill.
        /// </summary>
        Triangle = 18,
        Vertical2Left = 19,
        LeakUp = 20,
        LeakRight = 21,
        LeakDown = 22,
        LeakLeft = 23,
        VerticalSaturated = 24,

        // The names the brush factory, the WPF-to-CF brush converter and the Resco gradient
        // extensions use: "To..." names the side the fill runs towards, "...WithMiddle" and
        // "From...ToCenter" carry the start colour at both sides and the end colour in the middle.
        ToLeft = HorizontalRightToLeft,
        ToRight = HorizontalLeftToRight,
        ToTop = VerticalBottomToTop,
        ToLeftBottom = DiagonalTopRightToBottomLeft,
        ToLeftTop = DiagonalBottomRightToTopLeft,
        ToRightBottom = DiagonalTopLeftToBottomRight,
        ToRightTop = DiagonalBottomLeftToTopRight,
        RightLeft = HorizontalRightToLeft,
        BottomTop = VerticalBottomToTop,
        TopLeft_BottomRight = DiagonalTopLeftToBottomRight,
        TopRight_BottomLeft = DiagonalTopRightToBottomLeft,
        BottomLeft_TopRight = DiagonalBottomLeftToTopRight,
        Bottomright_TopLeft = DiagonalBottomRightToTopLeft,
        Radial = Center,
        FromTopToCenter = VerticalWithMiddleStop,
        FromCenterToTop = VerticalWithMiddleStopInverse,
        FromLeftToCenter = HorizontalWithMiddleStop,
        FromCenterToLeft = HorizontalWithMiddleStopInverse,
        TopToBottomWithMiddle = VerticalWithMiddleStop,
        BottomToTopWithMiddle = VerticalWithMiddleStopInverse,
        LeftToRightWithMiddle = HorizontalWithMiddleStop,
        RightToLeftWithMiddle = HorizontalWithMiddleStopInverse,

        // The older designer's gradient modes that the designer import maps its own names to
        // (no other fill shares their points or colour stops).
        Legacy = 25,
        Direction45LegacyDirection = 26,
        Direction45UpperRight = 27,
        Direction45UpperLeft = 28,
        Direction135LowerLeft = 29,
        Direction135LowerRight = 30
    }
}
