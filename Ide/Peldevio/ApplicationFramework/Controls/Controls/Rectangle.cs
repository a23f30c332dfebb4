using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Represents a Rectangle/Square <see cref="System.Windows.UIElement"/>.
    /// </summary>
    /// <remarks>
    /// Generally speaking, a custom primitive should derive from <see cref="System.Windows.Shapes.Shape"/>.
    /// However, if performance is important it may be worthwhile to implement a custom primitive directly at
    /// the <see cref="System.Windows.Media.Visual"/> level or lower in the tree for maximum control over
    /// drawing.
    /// 
    /// When deriving from <see cref="System.Windows.Shapes.Shape"/>, almost every method in <see cref="System.Windows.Shapes.Shape"/>
    /// must be overridden and designated as new unless basing a custom primitive on an existing one.  To
    /// see which methods should be overridden in most cases, see the developer how-to
    /// topic 'How to Create a Rectangular Shape Element'.
    /// </remarks>
    /// <example>
    /// The sample demonstrates how to create a Rectangle / Square object, include how to
    /// fill the rectangle and how to apply the rotation transform to the rectangle.
    /// <code lang="XAML" title="XAML - Create a Rectangle/Square and apply fill color, apply rotation transform."
    /// contributors="1,2">
    /// <![CDATA[
    /// <!-- fill colored rectangle-->
    /// <Controls:Rectangle Width="160" Height="90" Fill="Yellow"/>
    ///
    /// <!-- rotate transfrom -->
    /// <Controls:Rectangle Width="160" Height="90" Fill="Yellow">
    ///     <Controls:Rectangle.RenderTransform>
    ///         <RotateTransform CenterX="80" CenterY="45" Angle="-30"/>
    ///     </Controls:Rectangle.RenderTransform>
    /// </Controls:Rectangle>
    ///
    /// <!-- Square -->
    /// <Controls:Rectangle Width="100" Height="100"/>
    /// ]]>
    /// </code>
    /// <code lang="C#" title="C# - Create a Rectangle/Square and apply fill color, apply rotation transform."
    /// contributors="1,2">
    /// <![CDATA[
    /// // fill colored rectangle
    /// Rectangle r = new Rectangle();
    /// r.Width = 160;
    /// r.Height = 90;
    /// r.Fill = Brushes.Yellow;
    ///
    /// // rotate transfrom
    /// Rectangle r = new Rectangle();
    /// r.Width = 160;
    /// r.Height = 90;
    /// r.Fill = Brushes.Yellow;
    /// RotateTransform rotatetransform = new RotateTransform();
    /// rotatetransform.CenterX = 80;
    /// rotatetransform.CenterY = 45;
    /// rotatetransform.Angle = -30;
    /// r.RenderTransform = rotatetransform;
    ///
    /// // Square
    /// Rectangle r = new Rectangle();
    /// r.Width = 100;
    /// r.Height = 100;
    /// ]]>
    /// </code>
    /// </example>
    [HelpID(@"objects.html#shapes-objects")]
    [ControlMetadata(
        typeof(Rectangle),
        DefaultWidth = 100,
        DefaultHeight = 60,
        DisplayName = "RectangleObject",
        GroupName = "ObjectsGalleryGroupNameShapes",
        FontIconUniCodeCharacter = "\uEA0A",
        Priority = 2,
        IsKeyPanelType = true)]
    [MappedCFType(typeof(Controls.RectangleCF))]
    [ScriptAdapter(typeof(ColorElementAdapter))]
    public class Rectangle : PeldevioShape
    {
        /// <summary>
        /// Identifies the <see cref="Peldevio.ApplicationFramework.Controls.Controls.Rectangle.RadiusX"/> attached property.
        /// </summary>
        public static readonly DependencyProperty RadiusXProperty;

        /// <summary>
        /// Identifies the <see cref="Peldevio.ApplicationFramework.Controls.Controls.Rectangle.RadiusY"/> attached property.
        /// </summary>
        public static readonly DependencyProperty RadiusYProperty;

        static Rectangle()
        {
            // The WPF rectangle's radius properties are reused with this type's own defaults of 0
            // and AffectsRender, so changing a radius redraws the shape without a new layout pass.
            RadiusXProperty = System.Windows.Shapes.Rectangle.RadiusXProperty.AddOwner(
                typeof(Rectangle),
                new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender));
            RadiusYProperty = System.Windows.Shapes.Rectangle.RadiusYProperty.AddOwner(
                typeof(Rectangle),
                new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender));
        }

        /// <summary>
        /// Returns the rounded <see cref="System.Windows.Media.RectangleGeometry"/> that fills the geometry area.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // A new geometry is built on every access from the current arranged area, so it
                // always follows the last ArrangeOverride. Radii of 0 give square corners.
                return new RectangleGeometry(m_GeometryArea, RadiusX, RadiusY);
            }
        }

        /// <summary>
        /// Gets or sets the x-radius of the ellipse that is used to round the corners of the rectangle.
        /// </summary>
        /// <value>The x-radius of the ellipse that is used to round the corners of the rectangle.</value>
        [System.ComponentModel.DisplayName("Property_RadiusX")]
        public double RadiusX
        {
            get
            {
                return (double)GetValue(RadiusXProperty);
            }

            set
            {
                // No coercion is applied, so any double is stored and passed to RectangleGeometry
                // as is.
                SetValue(RadiusXProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the y-radius of the ellipse that is used to round the corners of the rectangle.
        /// </summary>
        /// <value>The y-radius of the ellipse that is used to round the corners of the rectangle.</value>
        [System.ComponentModel.DisplayName("Property_RadiusY")]
        public double RadiusY
        {
            get
            {
                return (double)GetValue(RadiusYProperty);
            }

            set
            {
                // This matches RadiusX: unequal radii produce elliptical rather than circular
                // corners.
                SetValue(RadiusYProperty,value);
            }
        }
    }
}
