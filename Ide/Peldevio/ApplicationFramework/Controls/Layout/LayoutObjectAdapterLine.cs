/*
 * Adapts a WPF Line to the layout adapter's box model, expressing position and size through the
 * line's endpoint coordinates instead of Canvas offsets. Edge getters read the line's rendered
 * geometry transformed into the top-most parent's coordinates, while setters take the difference
 * from the current edge and shift both endpoints by it. Before an edge setter moves the line, any
 * Canvas.Left or Canvas.Top offset is folded into the endpoints and reset to zero, so the
 * endpoints alone carry the position. Width and height change by moving whichever endpoint lies
 * further right or down. Mutations are skipped when the matching property, or for whole moves any
 * of six properties, reports dynamics.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;


namespace Peldevio.ApplicationFramework.Controls.Layout
{
    /// <summary>
    /// The adapter holds no state beyond the wrapped line; every value is read from it on demand.
    /// </summary>
    public class LayoutObjectAdapterLine : LayoutObjectAdapter
    {
        /// <summary>
        /// A typed reference is kept alongside the base so the Line-specific members (endpoints,
        /// stroke thickness, rendered geometry) can be reached.
        /// </summary>
        public LayoutObjectAdapterLine(Line line)
            : base(line)
        {
            this.line = line;
        }

        /// <summary>
        /// Edges are in the top-most parent's coordinates, but the setter moves endpoints in the
        /// line's own coordinates by the same difference. For example, Left 40 set to 100 gives an
        /// offset of 60, so X1 and X2 both grow by 60.
        /// </summary>
        protected override double Left
        {
            get
            {
                return TransformedBounds.Left;
            }

            set
            {
                if (PropertyHasDynamics(Canvas.LeftProperty))
                {
                    return;
                }

                // The offset is taken before the Canvas offset is folded in; folding moves the
                // endpoints by exactly the Canvas offset it clears, so the rendered position and
                // this offset stay the same.
                double offset = value - Left;
                UpdateCanvasPositionIfNeeded();
                MoveBy(offset, 0);
            }
        }

        protected override double Right
        {
            get
            {
                return TransformedBounds.Right;
            }

            set
            {
                if (PropertyHasDynamics(Canvas.LeftProperty))
                {
                    return;
                }

                // Moving the right edge shifts the whole line; it never stretches it, so Right and
                // Left always move together.
                double offset = value - Right;
                UpdateCanvasPositionIfNeeded();
                MoveBy(offset, 0);
            }
        }

        protected override double Top
        {
            get
            {
                return TransformedBounds.Top;
            }

            set
            {
                if (PropertyHasDynamics(Canvas.TopProperty))
                {
                    return;
                }

                double offset = value - Top;
                UpdateCanvasPositionIfNeeded();
                MoveBy(0, offset);
            }
        }

        protected override double Bottom
        {
            get
            {
                return TransformedBounds.Bottom;
            }

            set
            {
                if (PropertyHasDynamics(Canvas.TopProperty))
                {
                    return;
                }

                double offset = value - Bottom;
                UpdateCanvasPositionIfNeeded();
                MoveBy(0, offset);
            }
        }

        /// <summary>
        /// Unlike the edge setters, the center setters do not fold the Canvas offset into the
        /// endpoints first. For example, Left 10 and Right 50 give 30; setting 40 shifts both X
        /// endpoints by 10.
        /// </summary>
        protected override double HorizontalCenter
        {
            get
            {
                return Left + ((Right - Left) / 2);
            }

            set
            {
                double offset = value - HorizontalCenter;
                MoveBy(offset, 0);
            }
        }

        protected override double VerticalCenter
        {
            get
            {
                return Top + ((Bottom - Top) / 2);
            }

            set
            {
                double offset = value - VerticalCenter;
                MoveBy(0, offset);
            }
        }

        /// <summary>
        /// The stroke thickness is a floor, so a vertical line whose bounds are 0 wide with stroke
        /// 2 reports 2. The setter works in endpoint coordinates and moves the right endpoint to
        /// left plus the value.
        /// </summary>
        protected override double BoundingWidth
        {
            get
            {
                return Math.Max(TransformedBounds.Width, line.StrokeThickness);
            }

            set
            {
                OriginalOriginalRight = OriginalOriginalLeft + value;
            }
        }

        protected override double BoundingHeight
        {
            get
            {
                return Math.Max(TransformedBounds.Height, line.StrokeThickness);
            }

            set
            {
                OriginalOriginalBottom = OriginalOriginalTop + value;
            }
        }

        /// <summary>
        /// Width and Height are plain aliases of the bounding size, so they share its
        /// stroke-thickness floor.
        /// </summary>
        protected override double Width
        {
            get
            {
                return BoundingWidth;
            }

            set
            {
                BoundingWidth = value;
            }
        }

        protected override double Height
        {
            get
            {
                return BoundingHeight;
            }

            set
            {
                BoundingHeight = value;
            }
        }
        /// <summary>
        /// The Original values are in the line's own endpoint coordinates, untransformed and
        /// without the stroke floor.
        /// </summary>
        protected override double OriginalLeft
        {
            get
            {
                return OriginalOriginalLeft;
            }
        }

        protected override double OriginalTop
        {
            get
            {
                return OriginalOriginalTop;
            }
        }

        /// <summary>
        /// For X1 30 and X2 10 this is 20; for a vertical line it is 0, unlike BoundingWidth.
        /// </summary>
        protected override double OriginalWidth
        {
            get
            {
                return OriginalOriginalRight - OriginalOriginalLeft;
            }
        }

        protected override double OriginalHeight
        {
            get
            {
                return OriginalOriginalBottom - OriginalOriginalTop;
            }
        }

        protected override void Resize(double width, double height, Corner fixedCorner)
        {
            // Line can not resize
        }

        /// <summary>
        /// Only the four endpoint properties are answered here, from the line itself; any other
        /// property is left to the base.
        /// </summary>
        protected override double GetValue(DependencyProperty dependencyProperty)
        {
            if (dependencyProperty == Line.X1Property)
            {
                return X1;
            }

            if (dependencyProperty == Line.X2Property)
            {
                return X2;
            }

            if (dependencyProperty == Line.Y1Property)
            {
                return Y1;
            }

            if (dependencyProperty == Line.Y2Property)
            {
                return Y2;
            }

            return base.GetValue(dependencyProperty);
        }

        /// <summary>
        /// Endpoint writes go through the X1 to Y2 setters, so they get the dynamics check and
        /// TargetAdjustPosition.
        /// </summary>
        protected override void SetValue(DependencyProperty dependencyProperty, double value)
        {
            if (dependencyProperty == Line.X1Property)
            {
                X1 = value;
                return;
            }

            if (dependencyProperty == Line.X2Property)
            {
                X2 = value;
                return;
            }

            if (dependencyProperty == Line.Y1Property)
            {
                Y1 = value;
                return;
            }

            if (dependencyProperty == Line.Y2Property)
            {
                Y2 = value;
                return;
            }

            base.SetValue(dependencyProperty, value);
        }

        /// <summary>
        /// Layout is updated first so RenderedGeometry reflects current endpoints. Without a
        /// top-most parent this is Rect.Empty, whose Left and Top are positive infinity and whose
        /// Width and Height are negative infinity.
        /// </summary>
        protected override Rect TransformedBounds
        {
            get
            {
                UpdateLayoutIfNeeded();
                if (TopMostParent == null)
                {
                    return Rect.Empty;
                }

                return line.TransformToAncestor(TopMostParent).TransformBounds(line.RenderedGeometry.Bounds);
            }
        }

        /// <summary>
        /// Reads are raw; writes are dropped while the property has dynamics and otherwise pass
        /// through TargetAdjustPosition.
        /// </summary>
        public double X1
        {
            get
            {
                return line.X1;
            }

            set
            {
                if (PropertyHasDynamics(Line.X1Property))
                {
                    return;
                }

                line.X1 = TargetAdjustPosition(value);
            }
        }

        public double X2
        {
            get
            {
                return line.X2;
            }

            set
            {
                if (PropertyHasDynamics(Line.X2Property))
                {
                    return;
                }

                line.X2 = TargetAdjustPosition(value);
            }
        }

        public double Y1
        {
            get
            {
                return line.Y1;
            }

            set
            {
                if (PropertyHasDynamics(Line.Y1Property))
                {
                    return;
                }

                line.Y1 = TargetAdjustPosition(value);
            }
        }

        public double Y2
        {
            get
            {
                return line.Y2;
            }

            set
            {
                if (PropertyHasDynamics(Line.Y2Property))
                {
                    return;
                }

                line.Y2 = TargetAdjustPosition(value);
            }
        }

        /// <summary>
        /// True if either Canvas offset or any endpoint has dynamics; this one flag blocks every
        /// whole-line move.
        /// </summary>
        protected override bool HasDynamics
        {
            get
            {
                return PropertyHasDynamics(Canvas.LeftProperty) ||
                      PropertyHasDynamics(Canvas.TopProperty) ||
                      PropertyHasDynamics(Line.X1Property) ||
                      PropertyHasDynamics(Line.X2Property) ||
                      PropertyHasDynamics(Line.Y1Property) ||
                      PropertyHasDynamics(Line.Y2Property);
            }
        }

        /// <summary>
        /// The targetAdjustOffsetPosition flag is ignored; endpoints are shifted by the raw
        /// offsets.
        /// </summary>
        protected override void MoveBy(double leftOffset, double topOffset, bool targetAdjustOffsetPosition)
        {
            MoveBy(leftOffset, topOffset);
        }

        /// <summary>
        /// Both endpoints move by the same amounts, so length and direction are kept. Values are
        /// written straight to the line, bypassing the per-endpoint setters and their adjustment.
        /// </summary>
        private void MoveBy(double leftOffset, double topOffset)
        {
            if (HasDynamics)
            {
                return;
            }

            line.X1 += leftOffset;
            line.Y1 += topOffset;
            line.X2 += leftOffset;
            line.Y2 += topOffset;
        }

        /// <summary>
        /// The smaller X endpoint, whichever of X1 or X2 it is.
        /// </summary>
        private double OriginalOriginalLeft
        {
            get
            {
                return Math.Min(X1, X2);
            }
        }

        /// <summary>
        /// The setter moves whichever endpoint is currently larger: with X1 50 and X2 10, setting
        /// 80 changes X1 to 80 and the span to 70. When they are equal, X2 moves. It writes the
        /// line directly, with no dynamics check or adjustment.
        /// </summary>
        private double OriginalOriginalRight
        {
            get
            {
                return Math.Max(X1, X2);
            }

            set
            {
                if (line.X1 > line.X2)
                {
                    line.X1 = value;
                }
                else
                {
                    line.X2 = value;
                }
            }
        }

        private double OriginalOriginalTop
        {
            get
            {
                return Math.Min(Y1, Y2);
            }
        }

        /// <summary>
        /// Same rule vertically: the larger of Y1 and Y2 is moved, and Y2 when they are equal.
        /// </summary>
        private double OriginalOriginalBottom
        {
            get
            {
                return Math.Max(Y1, Y2);
            }

            set
            {
                if (line.Y1 > line.Y2)
                {
                    line.Y1 = value;
                }
                else
                {
                    line.Y2 = value;
                }
            }
        }

        /// <summary>
        /// Goes through the Left and Top setters, so each axis folds in the Canvas offset and
        /// respects dynamics; the flag is ignored.
        /// </summary>
        protected override void Move(double newLeft, double newTop, bool targetAdjustOffsetPosition)
        {
            Left = newLeft;
            Top = newTop;
        }

        /// <summary>
        /// With the flag off the base handles it. Otherwise an infinite value becomes 0, is
        /// adjusted with the stroke thickness, and is written as Canvas.Left rather than into the
        /// endpoints.
        /// </summary>
        protected override void SetLeft(double newLeft, bool targetAdjustOffsetPosition)
        {
            if (!targetAdjustOffsetPosition)
            {
                base.SetLeft(newLeft, false);
                return;
            }
            if (double.IsInfinity(newLeft))
            {
                newLeft = 0;
            }
            double tmpLeft = TargetAdjustOffsetPosition(newLeft);
            try
            {
                Canvas.SetLeft(line, tmpLeft);
                UpdateLayoutIfNeeded();
            }
            catch (Exception)
            {
                // do not crash the process
            }
        }

        protected override void SetTop(double newTop, bool targetAdjustOffsetPosition)
        {
            if (!targetAdjustOffsetPosition)
            {
                base.SetTop(newTop, false);
                return;
            }
            if (double.IsInfinity(newTop))
            {
                newTop = 0;
            }
            double tmpTop = TargetAdjustOffsetPosition(newTop);
            try
            {
                Canvas.SetTop(line, tmpTop);
                UpdateLayoutIfNeeded();
            }
            catch (Exception)
            {
                // do not crash the process
            }
        }

        /// <summary>
        /// A NaN offset means Canvas.Left or Canvas.Top is unset and is left alone. For Canvas.Left
        /// 25 with X1 0 and X2 40, the result is Canvas.Left 0, X1 25 and X2 65.
        /// </summary>
        private void UpdateCanvasPositionIfNeeded()
        {
            if (HasDynamics)
            {
                return;
            }

            double left = Canvas.GetLeft(line);
            if (!double.IsNaN(left))
            {
                Canvas.SetLeft(line, 0);
                MoveBy(left, 0);
            }

            double top = Canvas.GetTop(line);
            if (!double.IsNaN(top))
            {
                Canvas.SetTop(line, 0);
                MoveBy(0, top);
            }
        }

        /// <summary>
        /// Element size is the endpoint span, so a vertical line has element width 0.
        /// </summary>
        protected override double ElementWidth
        {
            get
            {
                return OriginalWidth;
            }
        }

        protected override double ElementHeight
        {
            get
            {
                return OriginalHeight;
            }
        }

        /// <summary>
        /// Offset adjustment is enabled exactly when IsPC is true.
        /// </summary>
        protected override bool TargetAdjustOffsetPositionEnabled
        {
            get
            {
                return IsPC;
            }
        }

        /// <summary>
        /// X endpoints are adjusted only when Y1 differs from Y2, and Y endpoints only when X1
        /// differs from X2. For a horizontal line with Y1 and Y2 both 5, only Y1 and Y2 are
        /// adjusted. Writes bypass the dynamics checks.
        /// </summary>
        protected override void TargetAdjustOffsetPosition()
        {
            var canChangeY1 = Y1 != Y2;
            var canChangeX1 = X1 != X2;
            if (canChangeY1)
            {
                line.X1 = TargetAdjustOffsetPosition(X1);
                line.X2 = TargetAdjustOffsetPosition(X2);
            }
            if (canChangeX1)
            {
                line.Y1 = TargetAdjustOffsetPosition(Y1);
                line.Y2 = TargetAdjustOffsetPosition(Y2);
            }
        }

        /// <summary>
        /// The stroke thickness is passed on so the adjustment accounts for how wide the line is
        /// drawn.
        /// </summary>
        protected override double TargetAdjustOffsetPosition(double position)
        {
            return TargetAdjustOffsetPosition(position, line.StrokeThickness);
        }

        /// <summary>
        /// A thin horizontal line, one whose height does not exceed the stroke, scales only its
        /// width: width 100, height 1, stroke 2 and scale 1.5 give width 150. A thin vertical line
        /// scales only its height; any other line scales both.
        /// </summary>
        public override void Translate(double scaleFactorX, double scaleFactorY, double leftOffset, double topOffset, double originalWidth, double originalHeight)
        {
            if (originalWidth > originalHeight && originalHeight <= line.StrokeThickness)
            {
                Width = originalWidth * scaleFactorX;
            }
            else if (originalHeight > originalWidth && originalWidth <= line.StrokeThickness)
            {
                Height = originalHeight * scaleFactorY;
            }
            else
            {
                Width = originalWidth * scaleFactorX;
                Height = originalHeight * scaleFactorY;
            }

            // The position is read after resizing; the size setters move only the right or bottom
            // endpoint, so Left and Top are unchanged by them.
            Point position = GetTranslatedPosition(scaleFactorX, scaleFactorY, leftOffset, topOffset);
            Left = position.X;
            Top = position.Y;
        }

        public override Point GetTranslatedPosition(double scaleFactorX, double scaleFactorY, double leftOffset, double topOffset)
        {
            // The current edges are scaled from the origin, then offset: Left 20 with scale 2 and
            // offset 5 gives 45.
            return new Point(Left * scaleFactorX + leftOffset, Top * scaleFactorY + topOffset);
        }

        /// <summary>
        /// The line being adapted; it is also handed to the base in the constructor.
        /// </summary>
        private readonly Line line;
    }
}
