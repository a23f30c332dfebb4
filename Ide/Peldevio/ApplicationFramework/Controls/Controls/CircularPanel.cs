using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Logic;
using Peldevio.ApplicationFramework.Controls.Shapes;


namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// This panel arranges its children around a circle.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class CircularPanel : Panel
    {
        /// <summary>
        /// Center of the Panel.
        /// </summary>
        public static readonly Point Origin = new Point(0.5, 0.5);

        /// <summary>
        /// Start angle of the arc.
        /// </summary>
        public static readonly DependencyProperty StartAngleProperty;

        /// <summary>
        /// End angle of the arc. 
        /// </summary>
        public static readonly DependencyProperty EndAngleProperty;

        /// <summary>
        /// Tick rotation of the children.
        /// </summary>
        public static readonly DependencyProperty TickRotationProperty;

        /// <summary>
        /// Initializes the static members of the <see cref="CircularPanel"/> class.
        /// </summary>
        static CircularPanel()
        {
            //Registers the dependency properties
            FrameworkPropertyMetadataOptions flags = FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange;
            FrameworkPropertyMetadata metaData;

            // The default is taken from Arc's own registration so that the panel and an Arc with
            // unset angles describe the same sweep.
            metaData = new FrameworkPropertyMetadata(Arc.EndAngleProperty.DefaultMetadata.DefaultValue, flags);
            // AddOwner shares the Arc property identifier, so styles and bindings that target
            // Arc.EndAngle also apply here. The new metadata adds AffectsMeasure and
            // AffectsArrange so that changing the angle re-lays out the children.
            EndAngleProperty = Arc.EndAngleProperty.AddOwner(typeof(CircularPanel), metaData);

            metaData = new FrameworkPropertyMetadata(Arc.StartAngleProperty.DefaultMetadata.DefaultValue, flags);
            StartAngleProperty = Arc.StartAngleProperty.AddOwner(typeof(CircularPanel), metaData);

            // TickRotation only flags AffectsMeasure. The rotation is applied in ArrangeOverride,
            // so it takes effect through the arrange pass that follows a new measure.
            metaData = new FrameworkPropertyMetadata(TickRotation.Default, FrameworkPropertyMetadataOptions.AffectsMeasure);
            TickRotationProperty = DependencyProperty.Register( "TickRotation", typeof(TickRotation), typeof(CircularPanel), metaData);
        }

        /// <summary>
        /// Gets or sets the start angle of the arc.
        /// </summary>
        /// <value>
        /// The angle at which the arc will start. 
        /// </value>
        /// <remarks>
        /// 	<para> The start angle is specified in <see cref="double"/> degrees</para>
        /// </remarks>
        public Double StartAngle
        {
            get
            {
                return (Double)GetValue(StartAngleProperty);
            }

            set
            {
                SetValue(StartAngleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the end angle of the arc.
        /// </summary>
        /// <value>
        /// The angle at which the arc will ends. 
        /// </value>
        /// <remarks>
        /// 	<para> The end angle is specified in <see cref="double"/> degrees</para>
        /// </remarks>
        public Double EndAngle
        {
            get
            {
                return (Double)GetValue(EndAngleProperty);
            }

            set
            {
                SetValue(EndAngleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the tick rotation of the children.
        /// </summary>
        /// <value>
        /// The rotation of the children. 
        /// </value>
        /// <remarks>
        /// 	<para> The rotation is specified in <see cref="TickRotation"/> values</para>
        /// </remarks>
        public TickRotation TickRotation
        {
            get
            {
                return (TickRotation)GetValue(TickRotationProperty);
            }

            set
            {
                SetValue(TickRotationProperty, value);
            }
        }

        /// <summary>
        /// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement"/> derived class.
        /// </summary>
        /// <param name="availableSize">The available size that parent elements can give to child elements.</param>
        /// <returns>
        /// The size that this element determines it needs during layout, based on its calculations of child element sizes.
        /// </returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Every child is measured against a fixed 5x5 size whatever its content wants, so
            // DesiredSize, which arrange relies on, never exceeds 5 in either direction.
            Size child = new Size(5.0, 5.0);
            foreach (UIElement element in Children)
            {
                element.Measure(child);
            }
            
            // Under an unbounded parent, such as a StackPanel axis or a ScrollViewer, an infinite
            // size cannot be returned from measure, so each infinite side falls back to 1.
            if (double.IsInfinity(availableSize.Width))
            {
                availableSize.Width = 1.0;
            }

            if (double.IsInfinity(availableSize.Height))
            {
                availableSize.Height = 1.0;
            }
            
            // The panel asks for all the finite space it is offered, with at least 1x1. For
            // example, 200 by infinity gives 200x1.
            return new System.Windows.Size(Math.Max(availableSize.Width, 1.0), Math.Max(availableSize.Height, 1.0));
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement"/> derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>
        /// The actual size that is used after the element is arranged in layout.
        /// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double angle;

            // This is the angular step between neighbouring children: the sweep divided by the
            // number of gaps. For example, a sweep of 180 with 5 children gives a step of 45.
            var diffrenceAngle = ArcLogic.CalculateSweepAngle(StartAngle, EndAngle)/Math.Max(Children.Count - 1, 1);

            // The counter starts at 0, so the first child sits at StartAngle.
            // With StartAngle 0 and a step of 45, the children sit at 0, -45, -90 and so on.
            var counter = 0;

            foreach (UIElement child in Children)
            {
                   angle = StartAngle - diffrenceAngle * counter;
                   var size = child.DesiredSize;

                   double height = size.Height;
                   double width = size.Width;

                    // Position and rotation come entirely from the render transform built in
                    // AddTransform, and every child is arranged into the same base rectangle.
                    AddTransform(child, angle, finalSize);

                counter = counter + 1;
            }

            // The panel keeps the whole final size because the children are placed by transforms
            // and not by layout slots.
            return finalSize;
        }

        /// <summary>
        /// Add Rotation to the Child
        /// </summary>
        /// <param name="transformGroup">The transform group.</param>
        /// <param name="angle">The angle.</param>
        protected void AddRotatation(TransformGroup transformGroup, double angle)
        {
            double rotationAngle = 0.0;

            // With Tangent the child turns by the full arc angle, and with Normal it turns 90
            // degrees less. Any other value leaves the rotation at 0, so the child stays upright.
            switch (TickRotation)
            {  
                case TickRotation.Tangent:
                    rotationAngle = angle;
                    break;
                case TickRotation.Normal:
             
                    rotationAngle = angle - 90.0;
                    break;
            }

            // The angle is negated because WPF rotates clockwise with the y axis pointing down,
            // while the arc angles run counter-clockwise.
            transformGroup.Children.Add(new RotateTransform(-rotationAngle));
        }

        /// <summary>
        /// Add Transform to the Child.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <param name="angle">The angle.</param>
        /// <param name="size">The size.</param>
        protected void AddTransform(UIElement child,double angle,  Size size)
        {
            // The offset lies on an ellipse whose radii are one third of the panel width and
            // height. For example, in a 300x150 panel at 0 degrees the offset is (100, 0), and at
            // 90 degrees it is (0, -50).
            double endTranslateX = Math.Cos(ArcLogic.DegreesToRadians(-angle)) * (size.Width/3);
            double endTranslateY = Math.Sin(ArcLogic.DegreesToRadians(-angle)) * (size.Height/3);

            TransformGroup transformGroup = new TransformGroup();

            // RenderTransformOrigin is in units relative to the child's own size, so this shared
            // static value is applied to every child.
            child.RenderTransformOrigin = Origin;

            // The translate is added before the rotate, so the group first moves the child onto
            // the arc and then turns it about the transform origin.
            transformGroup.Children.Add(new TranslateTransform(endTranslateX, endTranslateY));
            AddRotatation(transformGroup, angle);

            child.RenderTransform = transformGroup;

            var childSize = child.DesiredSize;
            // The base rectangle starts at one third of the panel size minus one third of the
            // child size, and every child's transform is relative to that point.
            child.Arrange(new Rect((size.Width / 3) - childSize.Width / 3, (size.Height / 3) - childSize.Height / 3, childSize.Width, childSize.Height));
        }
    }
}
