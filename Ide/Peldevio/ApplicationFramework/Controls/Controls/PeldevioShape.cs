using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Core.Controls.Api.Attributes;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Common.Bevel;
using Peldevio.ApplicationFramework.Controls.Controls.Effects;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Represents a base class for objects that are "shape-like"; that is,
    /// objects that typically have intrinsics shapes defined by their
    /// height, width, and the penetrations of their shape areas.
    /// </summary>
    [SupportEffectsProperty(true, true)]
    [EffectsProperty("BevelEffectInfo", new string[] { })]
    [MappedCFProperty("BevelEffectInfo", "BitmapEffect")]
    [MappedCFProperty("IsEnabled", "Enabled")]
    public abstract class PeldevioShape : Shape
    {
        static PeldevioShape()
        {
            // Fill is made the default stretch, so a shape fills its arranged area unless Stretch
            // is set explicitly.
            StretchProperty.OverrideMetadata(
                typeof(PeldevioShape),
                new FrameworkPropertyMetadata(Stretch.Fill));
            // Each stroke-related property shares one callback that drops the cached pen; a stroke
            // property left out of this list would leave a stale pen in use after it changes.
            StrokeProperty.OverrideMetadata(
                typeof(PeldevioShape),
                new FrameworkPropertyMetadata(OnStrokeChanged));
            StrokeThicknessProperty.OverrideMetadata(
                typeof(PeldevioShape),
                new FrameworkPropertyMetadata(OnStrokeChanged));
            StrokeEndLineCapProperty.OverrideMetadata(
                typeof(PeldevioShape),
                new FrameworkPropertyMetadata(OnStrokeChanged));
            StrokeStartLineCapProperty.OverrideMetadata(
                typeof(PeldevioShape),
                new FrameworkPropertyMetadata(OnStrokeChanged));
            StrokeDashCapProperty.OverrideMetadata(
                typeof(PeldevioShape),
                new FrameworkPropertyMetadata(OnStrokeChanged));
            StrokeDashArrayProperty.OverrideMetadata(
                typeof(PeldevioShape),
                new FrameworkPropertyMetadata(OnStrokeChanged));
            StrokeDashOffsetProperty.OverrideMetadata(
                typeof(PeldevioShape),
                new FrameworkPropertyMetadata(OnStrokeChanged));
            StrokeLineJoinProperty.OverrideMetadata(
                typeof(PeldevioShape),
                new FrameworkPropertyMetadata(OnStrokeChanged));
            StrokeMiterLimitProperty.OverrideMetadata(
                typeof(PeldevioShape),
                new FrameworkPropertyMetadata(OnStrokeChanged));
        }

        /// <summary>
        /// Identifies the <see cref="Peldevio.ApplicationFramework.Controls.Controls.PeldevioShape.BevelEffectInfo"/>
        /// attached property.
        /// </summary>
        public static readonly DependencyProperty BevelEffectInfoProperty =
            BevelVisual.BevelEffectInfoProperty.AddOwner(
                typeof(PeldevioShape),
                new FrameworkPropertyMetadata(
                    (BevelEffectInfo)null,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnBevelEffectInfoPropertyChanged));

        // Starts empty so OnRender draws nothing until the first arrange has computed a real area.
        protected Rect m_GeometryArea = Rect.Empty;

        protected PeldevioShape()
        {
            BevelVisual bevelVisual;
            // The bevel visual is the only visual child, and ArrangeOverride keeps it sized to the
            // element.
            _visualChildren = new VisualCollection(this);
            _visualChildren.Add(bevelVisual = new BevelVisual());
        }

        /// <summary>
        /// Gets or sets a <see cref="Peldevio.ApplicationFramework.Common.Bevel.BevelEffectInfo"/>.
        /// </summary>
        public BevelEffectInfo BevelEffectInfo
        {
            get
            {
                return (BevelEffectInfo)GetValue(BevelEffectInfoProperty);
            }

            set
            {
                SetValue(BevelEffectInfoProperty, value);
            }
        }

        private static void OnBevelEffectInfoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private Pen _strokePen;

        //discard the cached stroke pen whenever stroke properties change
        private static void OnStrokeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PeldevioShape s = (PeldevioShape)d;
            // Only the cache is cleared here; the next StrokePen call rebuilds the pen from the
            // current property values.
            s._strokePen = null;
        }

        private readonly VisualCollection _visualChildren;

        protected override int VisualChildrenCount
        {
            get { return _visualChildren.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visualChildren[index];
        }

        #region Code from Shape

        public override Geometry RenderedGeometry
        {
            // This returns the defining geometry directly, so it always reflects the current
            // m_GeometryArea rather than any stretched copy.
            get { return DefiningGeometry; }
        }

        /// <summary>
        /// Creates a Pen that corresponds to the active stroke properties on this Shape instance.
        /// </summary>
        private Pen StrokePen()
        {
            // reuse the cached pen if it exists
            if (_strokePen != null)
            {
                // The cached pen holds until a stroke property callback nulls it.
                return _strokePen;
            }

            // create the stroke pen first if there is a stroke
            _strokePen = new Pen(this.Stroke, StrokeThickness)
            {
                StartLineCap = this.StrokeStartLineCap,
                EndLineCap = this.StrokeEndLineCap,
                DashCap = this.StrokeDashCap,
                LineJoin = this.StrokeLineJoin,
                MiterLimit = this.StrokeMiterLimit
            };

            // get the dashes and apply them.
            DoubleCollection dashes = StrokeDashArray;
            double dashOffset = StrokeDashOffset;

            // A DashStyle is attached only when there are dashes or a nonzero offset, so plain
            // solid strokes keep the pen's default dash style.
            if (dashes != null || dashOffset != 0.0)
            {
                _strokePen.DashStyle = new DashStyle(dashes, dashOffset);
            }

            return _strokePen;
        }

        /// <summary>
        /// Gets the stroke thickness used around the geometry, or 0 when there is no stroke.
        /// </summary>
        private double GeometryStrokeThickness()
        {
            // A missing stroke or a NaN thickness counts as no outline, so no space is reserved
            // for it during layout.
            if (Stroke == null || double.IsNaN(StrokeThickness))
            {
                return 0.0;
            }

            // A negative thickness is treated by its magnitude, so -2 reserves the same room as 2.
            return Math.Abs(StrokeThickness);
        }

        private Size GeometryStrokeSize()
        {
            double thickness = GeometryStrokeThickness();
            return new Size(thickness, thickness);
        }

        /// <summary>
        /// The templated content's desired size is computed here. The templated
        /// content will be measured subject to the given constraint size
        /// </summary>
        /// <param name="constraint">Constraint</param>
        /// <returns>Desired size</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // Any stretch other than Fill asks only for room for the stroke and relies on the
            // arrange size instead.
            if (Stretch != Stretch.Fill)
            {
                return GeometryStrokeSize();
            }

            // When both directions are unbounded, no finite ideal size exists, so only the stroke
            // size is requested.
            if (double.IsInfinity(constraint.Width) && double.IsInfinity(constraint.Height))
            {
                return GeometryStrokeSize();
            }

            // With one axis unbounded, Min picks the finite axis: a constraint of (80, infinity)
            // gives 80 x 80. With both bounded, Max is used: (80, 50) gives 80 x 80.
            double idealSize = double.IsInfinity(constraint.Width) || double.IsInfinity(constraint.Height)
                ? Math.Min(constraint.Width, constraint.Height)
                : Math.Max(constraint.Width, constraint.Height);
            return new Size(idealSize, idealSize);
        }

        /// <summary>
        /// Places the geometry area inside the final size, inset by the stroke,
        /// according to the Stretch.
        /// </summary>
        /// <param name="finalSize">The size reserved for this content.</param>
        /// <returns>The actual ink area of the element.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var strokeSize = GeometryStrokeSize();
            double shapeStrokeThickness = GeometryStrokeThickness();

            // The geometry is inset by half the stroke on each side so the centred outline stays
            // inside the element. With a thickness of 4 in a 100 x 60 area, the rect is (2, 2, 96,
            // 56).
            double left = shapeStrokeThickness / 2.0;
            double top = shapeStrokeThickness / 2.0;
            // Clamped at zero so a stroke thicker than the available size cannot give a negative
            // width.
            double width = Math.Max(0.0, finalSize.Width - strokeSize.Width);
            double height = Math.Max(0.0, finalSize.Height - strokeSize.Height);

            this.m_GeometryArea = new Rect(left, top, width, height);

            switch (Stretch)
            {
                case Stretch.None:
                    // With no stretch, the area collapses to zero size but keeps its offset, so it
                    // is not Rect.Empty and OnRender still runs.
                    this.m_GeometryArea.Height = this.m_GeometryArea.Width = 0.0;
                    break;
                case Stretch.Fill:
                    // Already done
                    break;
                case Stretch.Uniform:
                    // Uniform shrinks the longer side to match the shorter one: 96 x 56 becomes 56
                    // x 56.
                    if (this.m_GeometryArea.Width <= this.m_GeometryArea.Height)
                    {
                        this.m_GeometryArea.Height = this.m_GeometryArea.Width;
                    }
                    else
                    {
                        this.m_GeometryArea.Width = this.m_GeometryArea.Height;
                    }

                    break;
                case Stretch.UniformToFill:
                    // UniformToFill grows the shorter side to match the longer one, so the
                    // geometry can extend past finalSize: 96 x 56 becomes 96 x 96.
                    if (this.m_GeometryArea.Width >= this.m_GeometryArea.Height)
                    {
                        this.m_GeometryArea.Height = this.m_GeometryArea.Width;
                    }
                    else
                    {
                        this.m_GeometryArea.Width = this.m_GeometryArea.Height;
                    }

                    break;
            }

            // Apply to the bevel effect visual as well.
            foreach (var bevel in _visualChildren.OfType<BevelVisual>())
            {
                // The bevel is sized to the full final size, not the stroke-inset geometry area.
                bevel.Draw(finalSize);
            }

            return finalSize;
        }

        /// <summary>
        /// When overridden in a derived class, performs drawing when the <see cref="Peldevio.ApplicationFramework.Controls.Controls.PeldevioShape"/> object is rendered.
        /// </summary>
        /// <param name="drawingContext">
        /// The drawing instructions for the specific element. This context is provided to the layout system.
        /// </param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.m_GeometryArea.IsEmpty)
            {
                return;
            }

            var pen = StrokePen();
            // Both fill and pen are passed to a single DrawGeometry call, so the outline is drawn
            // over the fill in one geometry.
            drawingContext.DrawGeometry(Fill, pen, DefiningGeometry);
        }

        #endregion Code from Shape
    }
}
