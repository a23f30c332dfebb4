using Peldevio.ApplicationFramework.Common.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Peldevio.ApplicationFramework.Controls.Shapes
{
	/// <summary>
	/// Represents an arc.
	/// </summary>
	public class Arc : Shape, IArc
	{
		#region Constructors

		/// <summary>
		/// Creates a instance of the <see cref="Arc"/>-class.
		/// </summary>
		public Arc()
		{
			// The dependency properties are registered by the static constructor before this runs,
			// so the reads here return their defaults of 0 and the first geometry is built at zero
			// size.
			arcLogic = new ArcLogic();
			arcLogic.StartAngle = StartAngle;
			arcLogic.EndAngle = EndAngle;
			UpdateArc();
		}

		#endregion // Constructors

		#region Fields

		/// <summary>
		/// Dependency property for the start angle.
		/// </summary>
		public static readonly DependencyProperty StartAngleProperty;

		/// <summary>
		/// Dependency property for the end angle.
		/// </summary>
		public static readonly DependencyProperty EndAngleProperty;

		/// <summary>
		/// Dependency property for the drawing direction.
		/// </summary>
		public static readonly DependencyProperty ClockwiseProperty;

		private PathGeometry arcGeometry;
		private readonly ArcLogic arcLogic;

		#endregion // Fields

		#region Methods

		/// <summary>
		/// Define the geometry for the arc.
		/// </summary>
		/// <returns> The shape's geometry.</returns>
		protected override Geometry DefiningGeometry
		{
			// Rebuilt on every read so the geometry follows the current angles and actual size;
			// changes to any of the three properties invalidate rendering through AffectsRender
			// and lead back here.
			get
			{
				UpdateArc();
				return arcGeometry;
			}
		}

		/// <summary>
		/// Determines the size of the content.
		/// </summary>
		/// <param name="constraint">The available size.</param>
		/// <returns> A Size that contains the stroke thickness for the arc control.</returns>
		protected override Size MeasureOverride(Size constraint)
		{
			// Under an unbounded constraint, such as inside a StackPanel or ScrollViewer,
			// returning it would ask for infinite size, so the arc asks only for room for its
			// stroke.
			if (double.IsInfinity(constraint.Width) || double.IsInfinity(constraint.Height))
			{
				return new Size(StrokeThickness, StrokeThickness);
			}

			return constraint;
		}

		/// <summary>
		/// Gets or sets the angle of the first point of the curve.
		/// </summary>
		public double StartAngle
		{
			get { return (double)GetValue(StartAngleProperty); }
			set { SetValue(StartAngleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the angle of the second point of the curve.
		/// </summary>
		public double EndAngle
		{
			get { return (double)GetValue(EndAngleProperty); }
			set { SetValue(EndAngleProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the curve between the two points will be drawn clockwise or counterclockwise.
		/// </summary>
		public bool Clockwise
		{
			get { return (bool)GetValue(ClockwiseProperty); }
			set { SetValue(ClockwiseProperty, value); }
		}

		double IArc.StartAngle
		{
			get { return StartAngle; }
			set { StartAngle = value; }
		}
		double IArc.EndAngle
		{
			get { return EndAngle; }
			set { EndAngle = value; }
		}

		private void UpdateArc()
		{
			// The size and both angles must be handed to the logic object before the geometry is
			// built, because the start point, end point and large-arc flag are read from it.
			arcLogic.Size = new Size(ActualWidth, ActualHeight);
			arcLogic.StartAngle = StartAngle;
			arcLogic.EndAngle = EndAngle;
			arcGeometry = CreateArc();
			// The points are computed around the origin, so shifting by half the actual size
			// centres the arc; for a 100 by 60 control the shift is 50, 30.
			arcGeometry.Transform = new TranslateTransform(ActualWidth / 2.0, ActualHeight / 2.0);
		}

		private PathGeometry CreateArc()
		{
			var geometry = new PathGeometry();
			PathFigure figure = CreateFigure();
			geometry.Figures.Add(figure);

			return geometry;
		}

		private PathFigure CreateFigure()
		{
			var figure = new PathFigure { StartPoint = arcLogic.StartPoint };
			ArcSegment segment = CreateArcSegment();
			figure.Segments.Add(segment);

			return figure;
		}

		private double GetWidth()
		{
			double width = ActualWidth / 2.0;
			// Clamped so the segment radius never goes negative.
			return width < 0.0 ? 0.0 : width;
		}

		private double GetHeight()
		{
			double height = ActualHeight / 2.0;
			return height < 0.0 ? 0.0 : height;
		}

		private ArcSegment CreateArcSegment()
		{
			var segment = new ArcSegment();

			double width = GetWidth();
			double height = GetHeight();
			segment.Size = new Size(width, height);
			segment.RotationAngle = 0.0;
			// The large-arc flag from the logic object applies to clockwise drawing; going
			// counterclockwise between the same two points traces the other part of the ellipse,
			// so the flag is inverted. From 0 to 90 degrees, the short arc clockwise is the long
			// arc counterclockwise.
			segment.IsLargeArc = Clockwise ? arcLogic.IsLargeArc : arcLogic.IsLargeArc == false;
			segment.SweepDirection = Clockwise ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
			segment.Point = arcLogic.EndPoint;

			return segment;
		}
		#endregion // Methods

		#region Static Constructor

		static Arc()
		{
			var startAngleMetadata = new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender);
			StartAngleProperty =
				DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc), startAngleMetadata);
			var endAngleMetadata = new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender);
			EndAngleProperty =
				DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc), endAngleMetadata);

			// The default direction is clockwise, which keeps the large-arc flag from the logic
			// object unchanged.
			var clockwiseMetadata = new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender);
			ClockwiseProperty =
				DependencyProperty.Register("Clockwise", typeof(bool), typeof(Arc), clockwiseMetadata);
		}
		#endregion // Static Constructor
	}
}
