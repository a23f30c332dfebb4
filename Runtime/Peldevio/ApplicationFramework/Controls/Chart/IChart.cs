namespace Peldevio.ApplicationFramework.Controls.Chart
{
	/// <summary>
	/// Defines a generic chart.
	/// </summary>
	public interface IChart
	{
		#region Properties

		/// <summary>
		/// Gets the series contained by this chart.
		/// </summary>
		/// <value>The series.</value>
		ISeriesList Series { get; }

		/// <summary>
		/// Gets the item with the specified index.
		/// </summary>
		/// <value>The item with the specified index.</value>
		ISeries this [int index]{get;}

		/// <summary>
		/// Gets the item with the specified name.
		/// </summary>
		/// <value>The item with the specified name.</value>
		ISeries this [string name] {get;}

		/// <summary>
		/// Gets or sets the header.
		/// </summary>
		/// <value>The header.</value>
		string Header
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="IChart" /> is active.
		/// </summary>
		/// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
		bool IsActive
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this chart is view3 D.
		/// </summary>
		/// <value><c>true</c> if this chart is view3 D; otherwise, <c>false</c>.</value>
		bool IsView3D
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this chart's XAxis is visible.
		/// </summary>
		/// <value><c>true</c> if this chart's XAxis is visible; otherwise, <c>false</c>.</value>
		bool IsXAxisGridVisible
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this chart's Y1Axis is visible.
		/// </summary>
		/// <value><c>true</c> if this chart's Y1Axis is visible; otherwise, <c>false</c>.</value>
		bool IsY1AxisGridVisible
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this chart's Y2Axis is visible.
		/// </summary>
		/// <value><c>true</c> if this chart's Y2Axis is visible; otherwise, <c>false</c>.</value>
		bool IsY2AxisGridVisible
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this chart's scale is visible.
		/// </summary>
		/// <value><c>true</c> if this chart's scale is visible; otherwise, <c>false</c>.</value>
		bool IsScaleVisible
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this chart's legend is visible.
		/// </summary>
		/// <value><c>true</c> if this chart's legend is visible; otherwise, <c>false</c>.</value>
		bool IsLegendVisible
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this chart's header is visible.
		/// </summary>
		/// <value><c>true</c> if this chart's header is visible; otherwise, <c>false</c>.</value>
		bool IsHeaderVisible
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this header's text is bold.
		/// </summary>
		/// <value><c>true</c> if bold; otherwise, <c>false</c>.</value>
		bool IsBold
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this header's text is italic.
		/// </summary>
		/// <value><c>true</c> if italic; otherwise, <c>false</c>.</value>
		bool IsItalic
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this header's text is underlined.
		/// </summary>
		/// <value><c>true</c> if underlined; otherwise, <c>false</c>.</value>
		bool IsUnderline
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the size of the font.
		/// </summary>
		/// <value>The size of the font.</value>
		double FontSizePixels
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the name of the font used to draw this chart's texts.
		/// </summary>
		/// <value>The name of the font.</value>
		string FontName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the foreground.
		/// </summary>
		/// <value>The foreground.</value>
		object Foreground
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets color of the scale.
		/// </summary>
		/// <value>The color of the scale.</value>
		object ScaleColor
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets color of the XAxis grid.
		/// </summary>
		/// <value>The color of the  XAxis grid.</value>
		object XAxisGridColor
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets color of the Y1Axis grid.
		/// </summary>
		/// <value>The color of the  Y1Axis grid.</value>
		object Y1AxisGridColor
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets color of the Y2 Axis grid.
		/// </summary>
		/// <value>The color of the  Y2 Axis grid.</value>
		object Y2AxisGridColor
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the type of this chart.
		/// </summary>
		/// <value>The chart type.</value>
		ChartType ChartType
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this chart's y1 axis is visible.
		/// </summary>
		/// <value><c>true</c> if the y1 axis is visible; otherwise, <c>false</c>.</value>
		bool IsY1AxisVisible
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this chart's y2 axis is visible.
		/// </summary>
		/// <value><c>true</c> if the y2 axis is visible; otherwise, <c>false</c>.</value>
		bool IsY2AxisVisible
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance's Y1 axis scale is automatically adjusted.
		/// </summary>
		/// <value><c>true</c> if scale adjustment is automatic; otherwise, <c>false</c>.</value>
		bool IsY1AxisAutomatic
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance's Y2 axis scale is automatically adjusted.
		/// </summary>
		/// <value><c>true</c> if scale adjustment is automatic; otherwise, <c>false</c>.</value>
		bool IsY2AxisAutomatic
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Y1 axis maximum value.
		/// </summary>
		/// <value>The maximum.</value>
		double Y1AxisMaximum
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Y1 axis minimum value.
		/// </summary>
		/// <value>The minimum.</value>
		double Y1AxisMinimum
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Y2 axis maximum value.
		/// </summary>
		/// <value>The maximum.</value>
		double Y2AxisMaximum
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Y2 axis minimum value.
		/// </summary>
		/// <value>The minimum.</value>
		double Y2AxisMinimum
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the X axis maximum value.
		/// </summary>
		/// <value>The maximum.</value>
		double XAxisMaximum
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the X axis minimum value.
		/// </summary>
		/// <value>The minimum.</value>
		double XAxisMinimum
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this chart's XAxis is visible.
		/// </summary>
		/// <value><c>true</c> if this chart's XAxis is visible; otherwise, <c>false</c>.</value>
		bool IsXAxisVisible
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this chart's XAxis scale is automatically adjusted.
		/// </summary>
		/// <value><c>true</c> if scale adjustment is automatic; otherwise, <c>false</c>.</value>
		bool IsXAxisAutomatic
		{
			get; set;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Zooms this chart in.
		/// </summary>
		void ZoomIn();

		/// <summary>
		/// Zooms this chart out.
		/// </summary>
		void ZoomOut();
		
		/// <summary>
		/// Resets the chart's view to the original scales.
		/// </summary>
		void ResetView();

		/// <summary>
		/// Moves the view port to the left.
		/// </summary>
		void PanLeft();

		/// <summary>
		/// Moves the view port to the right.
		/// </summary>
		void PanRight();

		/// <summary>
		/// Moves the view port up.
		/// </summary>
		void PanUp();
		
		/// <summary>
		/// Moves the view port down.
		/// </summary>
		void PanDown();

		/// <summary>
		/// Creates some sample data for this chart.
		/// </summary>
		void CreateSampleData();

		void UpdateLabels(ISeries series);

		#endregion
	}
}
