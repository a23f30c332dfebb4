/*
 * Lists the kinds of chart an IChart can be set to, each with a fixed numeric value from 0 to 14.
 * Every member except XY carries an EnumDisplayName key.
 */
namespace Peldevio.ApplicationFramework.Controls.Chart
{
    using Attributes;

    /// <summary>
    /// Specifies the type of <see cref="IChart"/>.
    /// </summary>
	public enum ChartType
	{
        /// <summary>
        /// Values are explicit, so a new member needs an unused number instead of shifting the
        /// others.
        /// </summary>
        [EnumDisplayName("AreaChartType")]
		Area = 0,
        [EnumDisplayName("BarChartType")]
		Bar = 1,
        [EnumDisplayName("BarJoinChartType")]
		BarJoin = 2,
		/// <summary>
		/// Donut and Pie are the only members also marked ChartTypeMulticolorSeries.
		/// </summary>
		[ChartTypeMulticolorSeries]
        [EnumDisplayName("DonutChartType")]
		Donut = 3,
        [EnumDisplayName("FastLineChartType")]
		FastLine = 4,
        [EnumDisplayName("HistogramChartType")]
		Histogram = 5,
        [EnumDisplayName("HorizontalAreaChartType")]
		HorizontalArea = 6,
        [EnumDisplayName("HorizontalLineChartType")]
		HorizontalLine = 7,
        [EnumDisplayName("KagiChartType")]
		Kagi = 8,
        [EnumDisplayName("LineChartType")]
		Line = 9,
        [EnumDisplayName("LinePointChartType")]
		LinePoint = 10,
		[ChartTypeMulticolorSeries]
        [EnumDisplayName("PieChartType")]
		Pie = 11,
        [EnumDisplayName("PointsChartType")]
		Points = 12,
        [EnumDisplayName("RadarChartType")]
		Radar = 13,
		// The desktop chart host's default type: no other code names it.
		XY = 14
	}
}
