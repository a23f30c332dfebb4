using System.Windows;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Layout
{
	/// <summary>
	/// Layout view of a design element for move, resize, rotation and scaling.
	/// </summary>
	public interface ILayoutObjectAdapter : ILayoutObjectAdapterCF
	{
        double Right { get; set; }
        double Bottom { get; set; }
        int ZIndex { get; set; }

        double HorizontalCenter { get; set; }
        double VerticalCenter { get; set; }

        double BoundingWidth { get; set; }
        double BoundingHeight { get; set; }

        bool AllowChangingBoundProperties { get; set; }

        Rect BoundingBox { get; }
        Size ScaledSize { get; }
        Point Offset { get; }
        Point ScaledOffset { get; }

        /// <summary>
        /// The Original values are read-only and sit apart from the current position and size.
        /// </summary>
        double OriginalLeft { get; }
        double OriginalTop { get; }
        double OriginalWidth { get; }
        double OriginalHeight { get; }

        Point TransformOrigin { get; set; }
        double RotationAngle { get; set; }

        bool IsResizing { get; set; }

        /// <summary>
        /// The given corner stays in place while the element is resized.
        /// </summary>
        void Resize(double width, double height, Corner fixedCorner);
        void Move(double left, double top);
        /// <summary>
        /// The flag chooses whether the target offset adjustment is applied to the move.
        /// </summary>
        void Move(double left, double top, bool targetAdjustOffsetPosition);
        /// <summary>
        /// MoveBy takes deltas; Move takes absolute positions.
        /// </summary>
        void MoveBy(double left, double top);
        void MoveBy(double left, double top, bool targetAdjustOffsetPosition);

        double GetValue(DependencyProperty dependencyProperty);
        void SetValue(DependencyProperty dependencyProperty, double value);

        bool IsValid();

        bool HasDynamics { get; }

        void UpdateLayoutIfNeeded();

        Point TargetAdjustPosition(Point position);

        bool TargetAdjustOffsetPositionEnabled { get; }

        double TargetAdjustOffsetPosition(double position);

        void TargetAdjustOffsetPosition();

        /// <summary>
        /// Scales by the X and Y factors and shifts by the given offsets, with the original width
        /// and height passed in.
        /// </summary>
        void Translate(double scaleFactorX, double scaleFactorY, double leftOffset, double topOffset, double originalWidth, double originalHeight);
        /// <summary>
        /// The element's position once scaled and offset as given (the position Translate moves it to).
        /// </summary>
        Point GetTranslatedPosition(double scaleFactorX, double scaleFactorY, double leftOffset, double topOffset);
	}

    public enum Corner
    {
        Left,
        Right,
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        // The name the picture uses for the same corner.
        LeftTop = TopLeft,

        // The names the line, polyline and picture adapters use for the same corners and sides.
        TopLeftCorner = TopLeft,
        TopRightCorner = TopRight,
        BottomLeftCorner = BottomLeft,
        BottomRightCorner = BottomRight,
        MiddleLeftSide = Left,
        MiddleRightSide = Right,
        TopMiddleSide = Top,
        BottomMiddleSide = Bottom,

        // Fixed points that stand nowhere else: the element's centre, and any corner.
        Center = BottomRight + 1,
        Corner = BottomRight + 2,
        // The screen editor's handles name the corners and side middles these ways too.
        RightTop = TopRight,
        LeftBottom = BottomLeft,
        RightBottom = BottomRight,
        CenterLeft = Left,
        CenterRight = Right,
        TopCenter = Top,
        BottomCenter = Bottom,
        // A handle bound to no corner (the line and polyline point thumbs).
        None = BottomRight + 3
    }
}
