/*
 * Lists the chart kinds a chart can be shown as, each with an explicit number and a display-name
 * key given through EnumDisplayName. Members marked Obsolete pass the
 * ReactivateDeprecatedChartTypesFeature type to their display-name attribute. Because the Obsolete
 * flag is false, referencing them gives compiler warnings, not errors. Donut and Pie also carry
 * ChartTypeMulticolorSeries.
 */
using System;
using Core.Api.Attributes;
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
    /// <summary>
    /// The types a chart can be displayed as.
    /// </summary>
    public enum ChartType
    {
        /// <summary>
        /// Values are explicit, so inserting or reordering members does not renumber the others.
        /// </summary>
        [EnumDisplayName("AreaChartType")]
        Area = 0,
        [EnumDisplayName("BarChartType")]
        Bar = 1,
        [EnumDisplayName("BarJoinChartType", "", false, typeof(ReactivateDeprecatedChartTypesFeature))]
        [Obsolete("BarJoin-chart is not supported anymore", false)]
        BarJoin = 2,
        /// <summary>
        /// Like Pie, this type is tagged with ChartTypeMulticolorSeries, so it is one of the two
        /// types marked for series with individual colour sets.
        /// </summary>
        [EnumDisplayName("DonutChartType")]
        [ChartTypeMulticolorSeries]
        Donut = 3,
        [EnumDisplayName("FastLineChartType", "", false, typeof(ReactivateDeprecatedChartTypesFeature))]
        [Obsolete("FastLine-chart is not supported anymore", false)]
        FastLine = 4,
        [EnumDisplayName("HistogramChartType", "", false, typeof(ReactivateDeprecatedChartTypesFeature))]
        [Obsolete("Histogram-chart is not supported anymore", false)]
        Histogram = 5,
        [EnumDisplayName("HorizontalAreaChartType")]
        HorizontalArea = 6,
        [EnumDisplayName("HorizontalLineChartType")]
        HorizontalLine = 7,
        [EnumDisplayName("KagiChartType", "", false, typeof(ReactivateDeprecatedChartTypesFeature))]
        [Obsolete("Kagi-chart is not supported anymore", false)]
        Kagi = 8,
        [EnumDisplayName("LineChartType")]
        Line = 9,
        [EnumDisplayName("LinePointChartType", "", false, typeof(ReactivateDeprecatedChartTypesFeature))]
        [Obsolete("LinePoint-chart is not supported anymore", false)]
        LinePoint = 10,
        [EnumDisplayName("PieChartType")]
        [ChartTypeMulticolorSeries]
        Pie = 11,
        [EnumDisplayName("PointsChartType")]
        Points = 12,
        [EnumDisplayName("RadarChartType")]
        Radar = 13,
    }
}
