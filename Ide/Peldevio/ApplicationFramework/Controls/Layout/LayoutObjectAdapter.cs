using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Layout
{
    /// <summary>
    /// Connects the screen editor to a plain element on a canvas: position through Canvas.Left/Top,
    /// size through Width/Height, rotation through a RotateTransform as render transform. Lines,
    /// polylines, pictures and symbols refine it.
    /// </summary>
    public class LayoutObjectAdapter : LayoutObjectAdapterBase
    {
        private readonly FrameworkElement element;

        public LayoutObjectAdapter(FrameworkElement element)
        {
            this.element = element;
        }

        #region Position and size

        protected override double Left
        {
            get { return Coordinate(Canvas.GetLeft(element)); }
            set { SetLeft(value, false); }
        }

        protected override double Top
        {
            get { return Coordinate(Canvas.GetTop(element)); }
            set { SetTop(value, false); }
        }

        protected override double Width
        {
            get { return ElementWidth; }
            set
            {
                if (CanChange(FrameworkElement.WidthProperty))
                {
                    element.Width = Math.Max(value, MinimumSize.Width);
                }
            }
        }

        protected override double Height
        {
            get { return ElementHeight; }
            set
            {
                if (CanChange(FrameworkElement.HeightProperty))
                {
                    element.Height = Math.Max(value, MinimumSize.Height);
                }
            }
        }

        /// <summary>
        /// The element's own width: the set one, else the laid-out one.
        /// </summary>
        protected virtual double ElementWidth
        {
            get { return double.IsNaN(element.Width) ? element.ActualWidth : element.Width; }
        }

        protected virtual double ElementHeight
        {
            get { return double.IsNaN(element.Height) ? element.ActualHeight : element.Height; }
        }

        protected override double Right
        {
            get { return Left + Width; }
            set { Left = value - Width; }
        }

        protected override double Bottom
        {
            get { return Top + Height; }
            set { Top = value - Height; }
        }

        protected override double HorizontalCenter
        {
            get { return Left + Width / 2; }
            set { Left = value - Width / 2; }
        }

        protected override double VerticalCenter
        {
            get { return Top + Height / 2; }
            set { Top = value - Height / 2; }
        }

        protected override int ZIndex
        {
            get { return Panel.GetZIndex(element); }
            set { Panel.SetZIndex(element, value); }
        }

        protected override double OriginalLeft
        {
            get { return Left; }
        }

        protected override double OriginalTop
        {
            get { return Top; }
        }

        protected override double OriginalWidth
        {
            get { return ElementWidth; }
        }

        protected override double OriginalHeight
        {
            get { return ElementHeight; }
        }

        protected override Size MinimumSize
        {
            get { return new Size(Coordinate(element.MinWidth), Coordinate(element.MinHeight)); }
        }

        protected override bool AllowChangingBoundProperties { get; set; }

        #endregion

        #region Bounds and transforms

        /// <summary>
        /// The element's bounds with its render transform applied, in the canvas's coordinates.
        /// </summary>
        protected virtual Rect TransformedBounds
        {
            get
            {
                var bounds = new Rect(0, 0, ElementWidth, ElementHeight);
                var transform = element.RenderTransform;
                if (transform != null && !transform.Value.IsIdentity)
                {
                    var origin = new Point(element.RenderTransformOrigin.X * bounds.Width, element.RenderTransformOrigin.Y * bounds.Height);
                    var matrix = Matrix.Identity;
                    matrix.Translate(-origin.X, -origin.Y);
                    matrix.Append(transform.Value);
                    matrix.Translate(origin.X, origin.Y);
                    bounds.Transform(matrix);
                }
                bounds.Offset(Left, Top);
                return bounds;
            }
        }

        protected override Rect BoundingBox
        {
            get { return TransformedBounds; }
        }

        protected override double BoundingWidth
        {
            get { return TransformedBounds.Width; }
            set
            {
                var boundingWidth = TransformedBounds.Width;
                Width = boundingWidth > 0 ? Width * value / boundingWidth : value;
            }
        }

        protected override double BoundingHeight
        {
            get { return TransformedBounds.Height; }
            set
            {
                var boundingHeight = TransformedBounds.Height;
                Height = boundingHeight > 0 ? Height * value / boundingHeight : value;
            }
        }

        /// <summary>
        /// The size with the scale of the render transform applied.
        /// </summary>
        protected override Size ScaledSize
        {
            get
            {
                var matrix = element.RenderTransform != null ? element.RenderTransform.Value : Matrix.Identity;
                var scaleX = Math.Sqrt(matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12);
                var scaleY = Math.Sqrt(matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22);
                return new Size(ElementWidth * scaleX, ElementHeight * scaleY);
            }
        }

        /// <summary>
        /// How far the transformed bounds lie from the element's position.
        /// </summary>
        protected override Point Offset
        {
            get
            {
                var bounds = TransformedBounds;
                return new Point(bounds.Left - Left, bounds.Top - Top);
            }
        }

        protected override Point ScaledOffset
        {
            get
            {
                var scaledSize = ScaledSize;
                return new Point((ElementWidth - scaledSize.Width) / 2, (ElementHeight - scaledSize.Height) / 2);
            }
        }

        protected override Point TransformOrigin
        {
            get { return element.RenderTransformOrigin; }
            set { element.RenderTransformOrigin = value; }
        }

        protected override double RotationAngle
        {
            get
            {
                var rotateTransform = FindRotateTransform(element.RenderTransform);
                return rotateTransform != null ? rotateTransform.Angle : 0;
            }
            set
            {
                var rotateTransform = FindRotateTransform(element.RenderTransform);
                if (rotateTransform != null && !rotateTransform.IsFrozen)
                {
                    rotateTransform.Angle = value;
                }
                else
                {
                    element.RenderTransform = new RotateTransform(value);
                }
            }
        }

        private static RotateTransform FindRotateTransform(Transform transform)
        {
            var rotateTransform = transform as RotateTransform;
            if (rotateTransform != null)
            {
                return rotateTransform;
            }
            var transformGroup = transform as TransformGroup;
            if (transformGroup != null)
            {
                foreach (var child in transformGroup.Children)
                {
                    rotateTransform = child as RotateTransform;
                    if (rotateTransform != null)
                    {
                        return rotateTransform;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The root of the visual tree the element is in; null while it is in none.
        /// </summary>
        protected Visual TopMostParent
        {
            get
            {
                DependencyObject current = element;
                DependencyObject parent = VisualTreeHelper.GetParent(element);
                if (parent == null)
                {
                    return null;
                }
                while (parent != null)
                {
                    current = parent;
                    parent = VisualTreeHelper.GetParent(current);
                }
                return current as Visual;
            }
        }

        /// <summary>
        /// A rectangle in the element's own coordinates, in the coordinates of the canvas the
        /// element stands on (its visual parent); as it is while the element has no parent.
        /// </summary>
        protected Rect TransformToCanvas(Rect bounds)
        {
            var parent = VisualTreeHelper.GetParent(element) as Visual;
            if (parent == null)
            {
                return bounds;
            }

            return element.TransformToAncestor(parent).TransformBounds(bounds);
        }

        #endregion

        #region Moving and resizing

        protected override void Resize(double width, double height, Corner fixedCorner)
        {
            var oldWidth = Width;
            var oldHeight = Height;
            if (IsWidthChangeAllowed(fixedCorner))
            {
                Width = width;
            }
            if (IsHeightChangeAllowed(fixedCorner))
            {
                Height = height;
            }
            // The fixed corner stays where it was: with it on the right or at the bottom, the
            // element's position moves by the change in size.
            if (fixedCorner == Corner.Right || fixedCorner == Corner.TopRight || fixedCorner == Corner.BottomRight)
            {
                Left += oldWidth - Width;
            }
            if (fixedCorner == Corner.Bottom || fixedCorner == Corner.BottomLeft || fixedCorner == Corner.BottomRight)
            {
                Top += oldHeight - Height;
            }
        }

        /// <summary>
        /// Dragging the top or bottom edge (fixed corner Bottom or Top) leaves the width alone.
        /// </summary>
        protected virtual bool IsWidthChangeAllowed(Corner fixedCorner)
        {
            return fixedCorner != Corner.Top && fixedCorner != Corner.Bottom && CanChange(FrameworkElement.WidthProperty);
        }

        protected virtual bool IsHeightChangeAllowed(Corner fixedCorner)
        {
            return fixedCorner != Corner.Left && fixedCorner != Corner.Right && CanChange(FrameworkElement.HeightProperty);
        }

        protected override void Move(double left, double top)
        {
            Move(left, top, TargetAdjustOffsetPositionEnabled);
        }

        protected override void Move(double newLeft, double newTop, bool targetAdjustOffsetPosition)
        {
            SetLeft(newLeft, targetAdjustOffsetPosition);
            SetTop(newTop, targetAdjustOffsetPosition);
        }

        protected override void MoveBy(double left, double top)
        {
            MoveBy(left, top, TargetAdjustOffsetPositionEnabled);
        }

        protected override void MoveBy(double leftOffset, double topOffset, bool targetAdjustOffsetPosition)
        {
            Move(Left + leftOffset, Top + topOffset, targetAdjustOffsetPosition);
        }

        protected virtual void SetLeft(double newLeft, bool targetAdjustOffsetPosition)
        {
            if (CanChange(Canvas.LeftProperty))
            {
                Canvas.SetLeft(element, targetAdjustOffsetPosition ? TargetAdjustOffsetPosition(newLeft) : newLeft);
            }
        }

        protected virtual void SetTop(double newTop, bool targetAdjustOffsetPosition)
        {
            if (CanChange(Canvas.TopProperty))
            {
                Canvas.SetTop(element, targetAdjustOffsetPosition ? TargetAdjustOffsetPosition(newTop) : newTop);
            }
        }

        public override void Translate(double scaleFactorX, double scaleFactorY, double leftOffset, double topOffset, double originalWidth, double originalHeight)
        {
            Width = originalWidth * scaleFactorX;
            Height = originalHeight * scaleFactorY;
            var position = GetTranslatedPosition(scaleFactorX, scaleFactorY, leftOffset, topOffset);
            Left = position.X;
            Top = position.Y;
        }

        public override Point GetTranslatedPosition(double scaleFactorX, double scaleFactorY, double leftOffset, double topOffset)
        {
            return new Point(Left * scaleFactorX + leftOffset, Top * scaleFactorY + topOffset);
        }

        #endregion

        #region Values and dynamics

        protected override double GetValue(DependencyProperty dependencyProperty)
        {
            return Convert.ToDouble(element.GetValue(dependencyProperty));
        }

        protected override void SetValue(DependencyProperty dependencyProperty, double value)
        {
            if (CanChange(dependencyProperty))
            {
                element.SetValue(dependencyProperty, value);
            }
        }

        protected override bool IsValid()
        {
            return element != null;
        }

        protected override bool HasDynamics
        {
            get
            {
                return PropertyHasDynamics(Canvas.LeftProperty) ||
                       PropertyHasDynamics(Canvas.TopProperty) ||
                       PropertyHasDynamics(FrameworkElement.WidthProperty) ||
                       PropertyHasDynamics(FrameworkElement.HeightProperty);
            }
        }

        /// <summary>
        /// A property bound to a data source (dynamics) gets its value from there.
        /// </summary>
        protected bool PropertyHasDynamics(DependencyProperty dependencyProperty)
        {
            return BindingOperations.IsDataBound(element, dependencyProperty);
        }

        /// <summary>
        /// A bound property is changed only where changing bound properties is allowed.
        /// </summary>
        private bool CanChange(DependencyProperty dependencyProperty)
        {
            return AllowChangingBoundProperties || !PropertyHasDynamics(dependencyProperty);
        }

        protected override void UpdateLayoutIfNeeded()
        {
            if (!element.IsMeasureValid || !element.IsArrangeValid)
            {
                element.UpdateLayout();
            }
        }

        #endregion

        #region Target adjustment

        /// <summary>
        /// True when the project's target is a PC, whose screens get positions on whole pixels.
        /// </summary>
        protected bool IsPC
        {
            get
            {
                var projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
                var project = projectManager != null ? projectManager.Project : null;
                return project != null && project.Terminal != null && project.Terminal.IsPC;
            }
        }

        protected override bool TargetAdjustOffsetPositionEnabled
        {
            get { return IsPC; }
        }

        protected override double TargetAdjustPosition(double position)
        {
            return IsPC ? Math.Round(position) : position;
        }

        protected override Point TargetAdjustPosition(Point position)
        {
            return new Point(TargetAdjustPosition(position.X), TargetAdjustPosition(position.Y));
        }

        protected override void TargetAdjustOffsetPosition()
        {
            if (TargetAdjustOffsetPositionEnabled)
            {
                Move(Left, Top, true);
            }
        }

        protected override double TargetAdjustOffsetPosition(double position)
        {
            return TargetAdjustOffsetPosition(position, 0);
        }

        /// <summary>
        /// Snaps a position so an edge of the given stroke lands on whole pixels: with an odd
        /// stroke thickness the centre lies on a half pixel (e.g. 10.3 with stroke 1 gives 10.5).
        /// </summary>
        protected double TargetAdjustOffsetPosition(double position, double strokeThickness)
        {
            var half = ((int)Math.Round(strokeThickness)) % 2 == 1 ? 0.5 : 0;
            return Math.Round(position - half) + half;
        }

        #endregion

        private static double Coordinate(double value)
        {
            return double.IsNaN(value) ? 0 : value;
        }
    }
}
