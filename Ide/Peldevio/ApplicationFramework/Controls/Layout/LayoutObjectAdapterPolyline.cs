/*
 * Adapts a WPF Polyline to the layout adapter base, so it is moved and resized by rewriting its
 * point list and its Canvas position instead of by stretching. The bounding width and height
 * setters funnel into Resize. Resize gets per-axis factors and Canvas offsets from CalculateScale,
 * based on which corner stays fixed, and measures against the current rendered geometry bounds.
 * TransformPointsToGlobalCoordinates applies the transform to the top-most parent directly to the
 * points and zeroes the Canvas position. TransformPointsToLocalCoordinates then calls Normalize,
 * which shifts the points back to a zero-based box and moves that shift into Canvas.Left and
 * Canvas.Top.
 */
namespace Peldevio.ApplicationFramework.Controls.Layout
{
	using global::System;
	using global::System.Windows;
	using global::System.Windows.Controls;
	using global::System.Windows.Media;
	using global::System.Windows.Shapes;
    public class LayoutObjectAdapterPolyline : LayoutObjectAdapter
    {
        private readonly Polyline m_Polyline;
        public LayoutObjectAdapterPolyline(Polyline polyline) : base(polyline)
        {
            m_Polyline = polyline;
        }

        /// <summary>
        /// The "original" size is read from the live rendered geometry bounds, so it reflects the
        /// points as they stand now, not a size captured at construction.
        /// </summary>
        protected override double OriginalWidth { get { return OriginalBounds.Width; } }
        protected override double OriginalHeight { get { return OriginalBounds.Height; } }

        protected override double BoundingHeight
        {
            get { return base.BoundingHeight; }
            // Only a real change calls Resize, and the top-left corner is kept in place.
            set { if (base.BoundingHeight != value) { Resize(BoundingWidth, value, Corner.TopLeftCorner); } }
        }

        protected override double BoundingWidth
        {
            get { return base.BoundingWidth; }
            set { if (base.BoundingWidth != value) { Resize(value, BoundingHeight, Corner.TopLeftCorner); } }
        }

        public PointCollection Points
        {
            get { return m_Polyline.Points; }
            set { m_Polyline.Points = value; }
        }

        // FixedCorner 指定物件改變尺寸大小時固定不動的角落
        protected override void Resize(double width, double height, Corner fixedCorner)
        {
            // With no bounds or fewer than two points there is no extent to scale against.
            if (OriginalBounds == Rect.Empty || m_Polyline.Points.Count < 2)
            {
                return;
            }

            // These guards keep the scale factors from dividing by zero or NaN, and stop a zero
            // target from collapsing every point onto one line.
            if (double.IsNaN(OriginalWidth) || OriginalWidth == 0 || double.IsNaN(OriginalHeight) || OriginalHeight == 0 || height == 0 || width == 0)
            {
                return;
            }

            // 計算折線水平與垂直方向的縮放比率
            var scaleX = CalculateScale(height, width, fixedCorner, out var scaleY, out var offsetX, out var offsetY);
            var points = m_Polyline.Points;
            var scaledPoints = new PointCollection();
            using (var enumerator = points.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var point = enumerator.Current;
                    var scaledPoint = default(Point);
                    // Points are scaled about the local origin (0,0). After Normalize that origin
                    // is the top-left of the points' box, so the shape grows away from its Canvas
                    // position.
                    scaledPoint.X = scaleX * point.X;
                    scaledPoint.Y = scaleY * point.Y;
                    scaledPoints.Add(scaledPoint);
                }
            }

            // The whole collection is replaced at once, after every point has been scaled.
            m_Polyline.Points = scaledPoints;

            // The offsets keep the fixed edge in place. For example, with BottomRightCorner,
            // OriginalWidth 100 going to width 80 gives scaleX 0.8 and offsetX 20, so Left grows
            // by 20 and the right edge stays where it was.
            Canvas.SetLeft(m_Polyline, Canvas.GetLeft(m_Polyline) + offsetX);
            Canvas.SetTop(m_Polyline, Canvas.GetTop(m_Polyline) + offsetY);
        }

        /// <summary>
        /// Returns the X factor and passes back the Y factor and both offsets through out
        /// parameters. Any axis a case does not touch keeps scale 1 and offset 0.
        /// </summary>
        private double CalculateScale(double height, double width, Corner fixedCorner, out double scaleY, out double offsetX, out double offsetY)
        {
            var scaleX = 1.0;
            scaleY = 1.0;
            offsetX = 0;
            offsetY = 0;
            switch (fixedCorner)
            {
                case Corner.TopLeftCorner:
                    scaleX = width / OriginalWidth;
                    scaleY = height / OriginalHeight;
                    break;

                // When the left or top side is held, scaling from the local origin already keeps
                // it in place, so no offset is needed.
                case Corner.MiddleLeftSide:
                    scaleX = width / OriginalWidth;
                    break;

                case Corner.TopMiddleSide:
                    scaleY = height / OriginalHeight;
                    break;

                // When the bottom side is held, a height going from 50 to 40 gives offsetY 10,
                // which pushes Top down so the bottom edge keeps its place.
                case Corner.BottomMiddleSide:
                    scaleY = height / OriginalHeight;
                    offsetY = OriginalHeight - height;
                    break;

                case Corner.MiddleRightSide:
                    scaleX = width / OriginalWidth;
                    offsetX = OriginalWidth - width;
                    break;

                case Corner.TopRightCorner:
                    scaleX = width / OriginalWidth;
                    offsetX = OriginalWidth - width;
                    scaleY = height / OriginalHeight;
                    break;

                case Corner.BottomLeftCorner:
                    scaleX = width / OriginalWidth;
                    offsetY = OriginalHeight - height;
                    scaleY = height / OriginalHeight;
                    break;

                case Corner.BottomRightCorner:
                    scaleX = width / OriginalWidth;
                    offsetX = OriginalWidth - width;
                    scaleY = height / OriginalHeight;
                    offsetY = OriginalHeight - height;
                    break;
            }

            return scaleX;
        }

        protected override Rect TransformedBounds
        {
            get
            {
                // Without a top-most parent there is no ancestor to map the bounds into.
                if (TopMostParent == null)
                {
                    return Rect.Empty;
                }

                return TransformToCanvas(m_Polyline.RenderedGeometry.Bounds);
            }
        }

        private Rect OriginalBounds => m_Polyline.RenderedGeometry.Bounds;

        // 根據 Polyline 所包含的各個 points 的平面座標,
        // 來決定左上起點的位置
        public void Normalize(Polyline polyline)
        {
            // getting the leftop point
            var point = polyline.Points[0];
            // Expects at least one point, because an empty collection makes Points[0] throw.
            var left = point.X;
            var top = point.Y;
            for (var i = 1; i < polyline.Points.Count; i++)
            {
                var currentPoint = polyline.Points[i];
                if (currentPoint.X < left)
                {
                    left = currentPoint.X;
                }

                if (currentPoint.Y < top)
                {
                    top = currentPoint.Y;
                }
            }

            // For example, points (10,20) and (30,5) give left 10 and top 5, and become (0,15) and
            // (20,0).
            for (var j = 0; j < polyline.Points.Count; j++)
            {
                var movedPoint = polyline.Points[j];
                movedPoint.X -= left;
                movedPoint.Y -= top;
                polyline.Points[j] = movedPoint;
            }

            // The minimum, after the stroke-based adjustment, replaces any earlier Canvas position
            // rather than being added to it. This matches the zero position that
            // TransformPointsToGlobalCoordinates leaves.
            left = TargetAdjustOffsetPosition(left);
            top = TargetAdjustOffsetPosition(top);
            Canvas.SetLeft(polyline, left);
            Canvas.SetTop(polyline, top);
        }

        public void TransformPointsToGlobalCoordinates()
        {
            // The transform is taken before the Canvas position and RenderTransform are reset,
            // because it includes them.
            var generalTransform = m_Polyline.TransformToAncestor(TopMostParent);
            for (var i = 0; i < m_Polyline.Points.Count; i++)
            {
                m_Polyline.Points[i] = generalTransform.Transform(m_Polyline.Points[i]);
            }

            Canvas.SetLeft(m_Polyline, 0);
            Canvas.SetTop(m_Polyline, 0);
            // The render transform is now applied in the points themselves, so clearing it keeps
            // it from being applied twice.
            m_Polyline.RenderTransform = null;
        }

        public void TransformPointsToLocalCoordinates()
        {
            Normalize(m_Polyline);
        }

        protected override void SetLeft(double newLeft, bool targetAdjustOffsetPosition)
        {
            // A false flag goes to the base implementation with the flag set to true. A true flag
            // writes the value straight to the Canvas without adjusting it.
            if (targetAdjustOffsetPosition == false)
            {
                base.SetLeft(newLeft, true);
                return;
            }

            // An infinite position would be unusable on the Canvas, so it falls back to 0.
            if (double.IsInfinity(newLeft))
            {
                newLeft = 0.0;
            }

            var left = newLeft;
            Canvas.SetLeft(m_Polyline, left);
            UpdateLayoutIfNeeded();
        }

        protected override void SetTop(double newTop, bool targetAdjustOffsetPosition)
        {
            if (targetAdjustOffsetPosition == false)
            {
                base.SetTop(newTop, true);
                return;
            }

            if (double.IsInfinity(newTop))
            {
                newTop = 0.0;
            }

            var top = newTop;
            Canvas.SetTop(m_Polyline, top);
            UpdateLayoutIfNeeded();
        }

        protected override bool TargetAdjustOffsetPositionEnabled => IsPC == true;

        protected override double TargetAdjustOffsetPosition(double position)
        {
            // The stroke thickness goes to the base adjustment, so the offset accounts for how
            // wide the line is drawn.
            return TargetAdjustOffsetPosition(position, m_Polyline.StrokeThickness);
        }
    }
}
