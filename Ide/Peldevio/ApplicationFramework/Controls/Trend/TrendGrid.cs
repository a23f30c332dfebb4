namespace Peldevio.ApplicationFramework.Controls.Trend
{
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Shapes;

    /// <summary>
    /// Represents the basic class for <see cref="TrendGrid"/>.
    /// </summary>
    public class TrendGrid : Shape
	{
		/// <summary>
		/// Dependency property for the Rows.
		/// </summary>
		public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(
			"Rows",
			typeof(int),
			typeof(TrendGrid),
			new FrameworkPropertyMetadata(3, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Dependency property for the Columns.
		/// </summary>
		public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(
			"Columns",
			typeof(int),
			typeof(TrendGrid),
			new FrameworkPropertyMetadata(4, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// One group is reused for every geometry request; its children are cleared and rebuilt
		/// each time, never accumulated.
		/// </summary>
		private readonly GeometryGroup geometryGroup;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrendGrid"/> class.
        /// </summary>
        public TrendGrid()
		{
			this.geometryGroup = new GeometryGroup();
		}

        /// <summary>
        /// Gets or sets the rows that are in the <see cref="TrendGrid"/>.
        /// </summary>
        public int Rows
		{
			get { return (int)this.GetValue(RowsProperty); }
			set { this.SetValue(RowsProperty, value); }
		}

        /// <summary>
        /// Gets or sets the columns that are in the <see cref="TrendGrid"/>.
        /// </summary>
        public int Columns
		{
			get { return (int)this.GetValue(ColumnsProperty); }
			set { this.SetValue(ColumnsProperty, value); }
		}

        /// <summary>
        /// Check the arrangement of the Trend Grid.
        /// </summary>
        /// <param name="constraint"> Constraint for trendgrid. </param>
        /// <returns> Returns size of StrokeThickness. </returns>
        protected override Size MeasureOverride(Size constraint)
		{
			// With an unbounded side there is nothing to fill, so only one stroke's width is
			// requested; otherwise the grid takes all offered space.
			if (double.IsInfinity(constraint.Width) || double.IsInfinity(constraint.Height))
			{
				return new Size(this.StrokeThickness, this.StrokeThickness);
			}

			return constraint;
		}

        /// <summary>
        /// Gets to define Geometry for <see cref="TrendGrid"/> object.
        /// </summary>
        protected override Geometry DefiningGeometry
		{
			get
			{
				// Rebuilt on every read so lines always follow the current ActualWidth,
				// ActualHeight, Rows and Columns.
				this.UpdateGeometryGroup();

				return this.geometryGroup;
			}
		}

        /// <summary>
        /// Update the Geometry Group by Rows and Columns of TrendGrid.
        /// </summary>
        private void UpdateGeometryGroup()
		{
			// Without clearing, each render would add another full set of lines to the group.
			this.geometryGroup.Children.Clear();

			this.CreateRows();

			this.CreateColumns();
		}

        /// <summary>
        /// Create new row by height of the Trend Grid.
        /// </summary>
        private void CreateRows()
		{
			double y = 0.0;

			// Rows lines span Rows - 1 gaps, so the first sits at 0 and the last at ActualHeight.
			// Example: height 100 and 3 rows give lines at 0, 50 and 100.
			double incline = this.ActualHeight / (this.Rows - 1);

			// With zero or fewer rows the loop draws nothing.
			for (int index = 0; index < this.Rows; index++)
			{
				LineGeometry line = new LineGeometry
				{
					StartPoint = new Point(0.0, y),
					EndPoint = new Point(this.ActualWidth, y)
				};

				y += incline;

				this.geometryGroup.Children.Add(line);
			}
		}

        /// <summary>
        /// Create new column by width of the Trend Grid.
        /// </summary>
        private void CreateColumns()
		{
			double x = 0.0;

			// Same spacing rule as rows: width 90 and 4 columns give lines at 0, 30, 60 and 90.
			double incline = this.ActualWidth / (this.Columns - 1);

			for (int index = 0; index < this.Columns; index++)
			{
				LineGeometry line = new LineGeometry
				{
					StartPoint = new Point(x, 0.0),
					EndPoint = new Point(x, this.ActualHeight)
				};

				x += incline;

				this.geometryGroup.Children.Add(line);
			}
		}
	}
}
