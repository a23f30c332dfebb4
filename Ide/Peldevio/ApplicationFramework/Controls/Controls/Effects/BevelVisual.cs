using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Common.Bevel;
using Peldevio.ApplicationFramework.Common.Extensions;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls.Effects
{
    /// <summary>
    /// A DrawingVisual that can be used to draw any bevel effect
    /// </summary>
    public class BevelVisual : DrawingVisual
    {
        #region BevelEffectProperty

        /// <summary>
        /// The inherited bevel settings come through a one-way binding to the parent's
        /// BevelEffectInfo, set up whenever the visual parent changes; a null value means no bevel
        /// is drawn.
        /// </summary>
        public static readonly DependencyProperty BevelEffectInfoProperty = DependencyProperty.Register(
            "BevelEffectInfo",
            typeof(BevelEffectInfo),
            typeof(BevelVisual),
            new PropertyMetadata(null, OnBevelEffectInfoChanged));

        #endregion BevelEffectProperty

        #region Fields

        /// <summary>
        /// Cached pen whose width is twice the bevel width; it is cleared when BevelEffectInfo
        /// changes so the next draw picks up the new width.
        /// </summary>
        private Pen brushPen;
        /// <summary>
        /// One shared brush that each corner reconfigures and then freezes a copy of, so the four
        /// corners can each draw with different stops.
        /// </summary>
        private readonly LinearGradientBrush brushLinear;
        /// <summary>
        /// When set, this geometry is used in place of the parent's shape or bounds.
        /// </summary>
        private readonly Geometry m_ownerGeometry;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BevelVisual"/> class.
        /// </summary>
        public BevelVisual()
        {
            brushLinear = new LinearGradientBrush(Colors.White, Colors.Black, 45);
            brushLinear.Opacity = 0.85;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BevelVisual"/> class.
        /// </summary>
        /// <param name="parentGeometry">PathGeometry for owner of BevelVisual</param>
        public BevelVisual(Geometry parentGeometry)
            : this()
        {
            m_ownerGeometry = parentGeometry;
        }

        #endregion Constructors

        #region Properties

        #region Public Properties

        /// <summary>
        /// Gets or sets the Bevel.BevelEffectInfo.
        /// </summary>
        public BevelEffectInfo BevelEffectInfo
        {
            get { return (BevelEffectInfo)GetValue(BevelEffectInfoProperty); }
            set { SetValue(BevelEffectInfoProperty, value); }
        }

        #endregion Properties

        #endregion Public Properties

        #region Methods

        #region Private static Methods

        private static void OnBevelEffectInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is BevelVisual visual))
            {
                return;
            }

            //Remove the recently created brushPen as the Bevel's property has changed
            visual.brushPen = null;

            // Without a parent there is no size to draw against; the next parent change triggers a
            // redraw through the binding.
            if (visual.Parent != null)
            {
                //It's the bevel's resposibility to redraw when it's properties change
                visual.Draw(((UIElement)visual.Parent).RenderSize);
            }
        }

        #endregion Private static Methods

        #region protected Methods overiding the base class

        /// <summary>
        /// Invoked when the Parent of a Visual in the visual tree is changed.
        /// Overrides Visual.OnVisualParentChanged.
        /// </summary>
        /// <param name="oldParent">The old parent element. May be null to indicate that the element did not have a parent.</param>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);

            // Unhook from the old parent first so a reparented bevel never redraws for an element
            // it no longer belongs to.
            if (oldParent is FrameworkElement element)
            {
                RemoveSizeWatcher(element);
            }

            if (Parent != null)
            {
                AddSizeWatcher();
            }

            // Runs with a null parent too, which clears the binding and leaves BevelEffectInfo at
            // its default of null.
            AddPropertyBinding(Parent);
        }

        /// <summary>
        /// When overridden in a derived class, implements the hit
        /// testing for a point in geometry space against the
        /// rendered content of a DrawingVisual
        /// </summary>
        /// <param name="hitTestParameters">Hit test criteria</param>
        /// <returns>DrawingVisual hit test result</returns>
        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            // The bevel is purely decorative; returning null lets clicks and hit tests reach the
            // element underneath.
            return null;
        }

        /// <summary>
        /// When overridden in a derived class, implements the hit
        /// testing for a point in geometry space against the
        /// rendered content of a DrawingVisual.
        /// </summary>
        /// <param name="hitTestParameters">PointHitTestParameters: Hit test criteria</param>
        /// <returns>DrawingVisual hit test result</returns>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            return null;
        }
        #endregion protected Methods overiding the base class

        #region Private Methods

        private void AddSizeWatcher()
        {
            // A PeldevioShape parent gets no size watcher here, so its redraws rely on Draw being
            // called from elsewhere.
            if (Parent is PeldevioShape)
            {
                return;
            }

            ((FrameworkElement)Parent).SizeChanged += OnParentSizeChanged;
        }

        private void RemoveSizeWatcher(FrameworkElement feParent)
        {
            feParent.SizeChanged -= OnParentSizeChanged;
        }

        private void OnParentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Draw(e.NewSize);
        }



        internal void Draw(Size parentSize)
        {
            if (Parent != null)
            {
                // Drawing before the parent is initialized would use sizes and geometry that are
                // not final yet.
                if (!((FrameworkElement)Parent).IsInitialized)
                {
                    return;
                }
            }

            // RenderOpen replaces the previous content, so an early return in DrawBevel leaves the
            // visual empty rather than stale.
            DrawingContext drawing = this.RenderOpen();
            try
            {
                DrawBevel(drawing, parentSize);
            }
            finally
            {
                drawing?.Close();
            }
        }

        /// <summary>
        /// Draws the Bevel effect
        /// </summary>
        /// <param name="drawing">Drawing Context used to draw the bevel</param>
        /// <param name="parentSize">Size of parent (Ellipse, Rectangle or Path)</param>
        public virtual void DrawBevel(DrawingContext drawing, Size parentSize)
        {
            if (BevelEffectInfo == null || BevelEffectInfo.Width <= 0 || (BevelEffectInfo.Style == BevelStyle.None))
            {
                return;
            }

            Geometry displayGeometry = GetDisplayGeometry(parentSize);

            // Nothing to intersect with, so the visual stays blank.
            if (displayGeometry.IsEmpty())
            {
                return;
            }

            Size cornerRadius = CalculateCornerRadius(parentSize, displayGeometry);
            Pen pen = GetPen();
            // The pen is twice the bevel width and centred on the outline, so intersecting with
            // the shape keeps a band exactly one bevel width deep inside the edge.
            Geometry widenedGeometry = displayGeometry.GetWidenedPathGeometry(pen);
            CombinedGeometry cgPenBrushIntersect = new CombinedGeometry(GeometryCombineMode.Intersect, displayGeometry, widenedGeometry);

            // Each corner is clipped to its own quarter of the parent, so the four quarters
            // together cover the whole band.
            foreach (Corner currentCorner in Enum.GetValues(typeof(Corner)))
            {
                DrawOneCorner(drawing, parentSize, cornerRadius, cgPenBrushIntersect, currentCorner);
            }
        }

        /// <summary>
        /// Retrieves the geometry to draw the bevel
        /// </summary>
        /// <param name="parentSize">size of parent control</param>
        /// <returns></returns>
        private Geometry GetDisplayGeometry(Size parentSize)
        {
            Geometry geometry;

            if (m_ownerGeometry != null)
            {
                geometry = m_ownerGeometry;
            }
            else if (Parent is Shape)
            {
                //use the width so that the stroke thickness of the parent becomes a part of the geometry
                Shape shapeParent = (Shape)Parent;
                Geometry parentGeometry = shapeParent.RenderedGeometry;

                // Widening by the parent's own stroke pen makes the stroke part of the geometry,
                // so the bevel reaches the painted outer edge.
                Geometry widenedGeometry = parentGeometry.GetWidenedPathGeometry(GetShapeEffectivePen());
                Geometry flattenedGeometry = parentGeometry.GetFlattenedPathGeometry();

                geometry = new CombinedGeometry(GeometryCombineMode.Union, widenedGeometry, flattenedGeometry);
            }
            else
            {
                // Non-shape parents are treated as a rectangle filling their render size.
                geometry = new RectangleGeometry(new Rect(parentSize));
            }
            return geometry;
        }

        private Pen GetPen()
        {
            if (brushPen == null)
            {
                brushPen = new Pen(brushLinear, BevelEffectInfo.Width * 2);
            }

            return brushPen;
        }

        private void DrawOneCorner(DrawingContext drawing, Size fullSize, Size cornerSize, CombinedGeometry cgPenBrushIntersect, Corner cornerBound)
        {
            LinearGradientBrush linearBrush = GetLinearGradientBrush(fullSize, cornerSize, cornerBound);

            Rect rectBound = GetRectBound(cornerBound, fullSize);

            RectangleGeometry rectGeometry = new RectangleGeometry();
            rectGeometry.Rect = rectBound;

            drawing.PushClip(rectGeometry);
            drawing.DrawGeometry(linearBrush, null, cgPenBrushIntersect.GetAsFrozen() as Geometry);
            drawing.Pop();
        }

        /// <summary>
        /// Calculates the bounding rectangle for the given corner
        /// </summary>
        /// <param name="cornerBound">Corner for which the bounding rectangle is calculated</param>
        /// <param name="fullSize">Size of the parent element</param>
        /// <returns>Bounding rectangle for the corresponding corner</returns>
        private Rect GetRectBound(Corner cornerBound, Size fullSize)
        {
            // Quarter-sized rectangle anchored at the origin; TopLeft keeps it unchanged. For a
            // 200x100 parent, BottomRight becomes (100,50,100,50).
            Rect rectCorner = new Rect(new Size(fullSize.Width / 2, fullSize.Height / 2));

            switch (cornerBound)
            {
                case Corner.TopRight:
                    {
                        rectCorner.Offset(fullSize.Width / 2, 0);
                        break;
                    }
                case Corner.BottomLeft:
                    {
                        rectCorner.Offset(0, fullSize.Height / 2);
                        break;
                    }
                case Corner.BottomRight:
                    {
                        rectCorner.Offset(fullSize.Width / 2, fullSize.Height / 2);
                        break;
                    }
            }

            return rectCorner;
        }

        /// <summary>
        /// This method calculates the corner radius based on the given parent size and the geometry to which the brush
        /// will be applied to draw the bevel.
        /// </summary>
        /// <param name="parentSize">Parent size</param>
        /// <param name="geometry">Geometry to which the gradient brush will be applied</param>
        /// <returns>Corner radius</returns>
        private Size CalculateCornerRadius(Size parentSize, Geometry geometry)
        {
            Rect geomBounds = geometry.Bounds;

            // A quarter-size rectangle at the top-left of the geometry; whatever part of it lies
            // outside the geometry measures how far the corner is rounded.
            RectangleGeometry cornerStart = new RectangleGeometry(new Rect(geomBounds.Left, geomBounds.Top, parentSize.Width / 2, parentSize.Height / 2));

            // Exclude leaves only the rounded-off area, so a sharp rectangular corner yields an
            // empty size.
            geomBounds = new CombinedGeometry(GeometryCombineMode.Exclude, cornerStart, geometry).Bounds;

            return geomBounds.Size;
        }

        /// <summary>
        /// This retrives the effective pen of the shape
        /// </summary>
        /// <returns>The pen that is a part of the Shape</returns>
        private Pen GetShapeEffectivePen()
        {
            Shape shape = (Shape)Parent;
            // A null stroke paints nothing, so the widening adds nothing regardless of
            // StrokeThickness.
            Pen pen = new Pen(shape.Stroke, shape.Stroke == null ? 0 : shape.StrokeThickness);

            pen.StartLineCap = shape.StrokeStartLineCap;
            pen.EndLineCap = shape.StrokeEndLineCap;
            pen.DashCap = shape.StrokeDashCap;
            pen.LineJoin = shape.StrokeLineJoin;
            pen.MiterLimit = shape.StrokeMiterLimit;

            DoubleCollection strokeDashArray = shape.StrokeDashArray;
            double strokeDashOffset = shape.StrokeDashOffset;

            // A dash style is set only when the shape actually has dashes or an offset, leaving
            // the pen solid otherwise.
            if (strokeDashArray != null || strokeDashOffset != 0)
            {
                pen.DashStyle = new DashStyle(strokeDashArray, strokeDashOffset);
            }

            return pen;
        }

        /// <summary>
        /// This method calculates the LinearGradientBrush needed to draw the bevl in the different corners
        /// </summary>
        /// <param name="fullSize">Parent size</param>
        /// <param name="cornerRadius">CornerRadius</param>
        /// <param name="cornerBound">Corner to which the brush will correspond too</param>
        /// <returns></returns>
        private LinearGradientBrush GetLinearGradientBrush(Size fullSize, Size cornerRadius, Corner cornerBound)
        {
            // Glow and other styles swap the two gradient colours, which flips which edges appear
            // lit.
            if (BevelEffectInfo.Style == BevelStyle.Glow)
            {
                brushLinear.GradientStops[0].Color = Colors.White;
                brushLinear.GradientStops[1].Color = Colors.Black;
            }
            else
            {
                brushLinear.GradientStops[0].Color = Colors.Black;
                brushLinear.GradientStops[1].Color = Colors.White;
            }

            // With both stops at the same offset, TopLeft is a solid colour from the first stop
            // and BottomRight a solid colour from the second.
            if (cornerBound == Corner.TopLeft)
            {
                brushLinear.EndPoint = new Point(1, 1);
                brushLinear.GradientStops[0].Offset = 1;
                brushLinear.GradientStops[1].Offset = 1;

                return brushLinear.GetAsFrozen() as LinearGradientBrush;
            }
            else if (cornerBound == Corner.BottomRight)
            {
                brushLinear.EndPoint = new Point(1, 1);
                brushLinear.GradientStops[0].Offset = 0;
                brushLinear.GradientStops[1].Offset = 0;

                return brushLinear.GetAsFrozen() as LinearGradientBrush;
            }
            double diag = Math.Sqrt(Math.Pow(fullSize.Width, 2) + Math.Pow(fullSize.Height, 2));
            // Angle of the diagonal away from 45 degrees; it is zero for a square, where xCenter
            // equals the diagonal.
            double theta = Math.Atan(fullSize.Width / fullSize.Height) - Math.Atan(1);
            double xCenter = Math.Cos(theta) * diag;
            // For a 100x100 square: diag is about 141.4 and the numerator is about 70.7, so the
            // offset is 0.5.
            double offsetDistance = Math.Sqrt(Math.Pow(fullSize.Width, 2) / 2) / xCenter;

            switch (cornerBound)
            {
                case Corner.TopRight:
                    {
                        brushLinear.GradientStops[0].Offset = offsetDistance;
                        // The ratio is at least 1, so the second stop always sits at or beyond the
                        // first.
                        brushLinear.GradientStops[1].Offset =  brushLinear.GradientStops[0].Offset * GetRadiusRatio(cornerRadius, fullSize);

                        break;
                    }
                case Corner.BottomLeft:
                    {
                        brushLinear.GradientStops[0].Offset = 1 - offsetDistance;
                        brushLinear.GradientStops[1].Offset = brushLinear.GradientStops[0].Offset * GetRadiusRatio(cornerRadius, fullSize);

                        break;
                    }
            }

            double yDist = Math.Sin(theta) * diag;
            double offsetHeight = Math.Sqrt(Math.Pow(Math.Abs(yDist), 2) / 2);

            // The sign follows theta, which is negative when the parent is taller than it is wide.
            if (yDist < 0)
            {
                offsetHeight *= -1;
            }

            // Shifts the gradient end so the axis tracks the parent's aspect ratio; for a square
            // offsetHeight is 0 and the end point stays (1,1).
            double endX = (fullSize.Width - offsetHeight) / fullSize.Width;
            double endY = (fullSize.Height + offsetHeight) / fullSize.Height;

            brushLinear.EndPoint = new Point(endX, endY);

            return brushLinear.GetAsFrozen() as LinearGradientBrush;
        }

        private double GetRadiusRatio(Size thisRadius, Size maxRadius)
        {
            // An empty radius means a sharp corner, so the second stop matches the first.
            if (thisRadius.IsEmpty)
            {
                return 1;
            }

            double thisRadiusTemp = Math.Sqrt(Math.Pow(thisRadius.Height, 2) + Math.Pow(thisRadius.Height, 2));
            double maxRadiusTemp = Math.Sqrt(Math.Pow(maxRadius.Height, 2) + Math.Pow(maxRadius.Height, 2));

            // Ratio is 1 plus half the radius length relative to the parent height term.
            return 1 + (thisRadiusTemp / 2) / maxRadiusTemp;
        }

        private void AddPropertyBinding(DependencyObject toolbarOrTabButton)
        {
            if (toolbarOrTabButton == null)
            {
                BindingOperations.ClearBinding(this, BevelEffectInfoProperty);
                return;
            }

            Binding binding = new Binding("BevelEffectInfo");
            binding.Source = toolbarOrTabButton;
            binding.Mode = BindingMode.OneWay;

            BindingOperations.SetBinding(this, BevelEffectInfoProperty, binding);
        }

        #endregion Private Methods

        #endregion Methods

        /// <summary>
        /// The four corners where the bevel can be drawn
        /// </summary>
        private enum Corner
        {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }
    }
}
