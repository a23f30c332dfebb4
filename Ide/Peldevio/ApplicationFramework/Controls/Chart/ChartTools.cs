/*
 * Helpers that work out how many points of a chart series can be drawn, and that coerce axis
 * limits. The size helpers take the smallest of the series' Size and the lengths of its X and Y
 * arrays, where a missing limit counts as unbounded. The list helpers return the largest such size
 * across a SeriesList.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
    public static class ChartTools
    {
        public static int GetLowestCommonSize(ISeries series)
        {            
            int xValues = GetArraySize(series.XValues);
            int yValues = GetArraySize(series.YValues);
            int source = series.Size ?? int.MaxValue;

            // Negative Size is clamped to 0, and if nothing limits the result it becomes 0.
            // Example: Size null, 5 X values and 3 Y values gives 3.
            var result = Math.Min(Math.Min(Math.Max(source, 0), xValues), yValues);

            return result != int.MaxValue ? result : 0;
        }

        public static int GetMaxSeriesSize(SeriesList seriesList)
        {
            // Enumerable.Max throws InvalidOperationException on an empty sequence, so the list
            // must hold at least one series.
            return seriesList.Select(GetLowestCommonSize).ToList().Max();
        }

        public static int GetLowestCommonXSize(ISeries series)
        {
            int xValues = GetArraySize(series.XValues);
            int source = series.Size ?? int.MaxValue;

            var result = Math.Min(Math.Max(source, 0), xValues);

            return result != int.MaxValue ? result : 0;
        }

        public static int GetMaxSeriesXSize(SeriesList seriesList)
        {
            return seriesList.Select(GetLowestCommonXSize).ToList().Max();
        }

        private static int GetArraySize<T>(IEnumerable<T> enumerable)
        {
            return enumerable == null ? int.MaxValue : enumerable.Count();
        }

        public static double CoerceMinimumMaximumValue(object chart, object newValue, Func<IChart, double> fallBack, Func<IChart, double, bool> test)
        {
            // Returns fallBack's value when test rejects the new value, otherwise the new value;
            // the casts need an IChart and a boxed double.
            return test((IChart) chart, (double) newValue) ? fallBack((IChart) chart) : (double) newValue;
        }
    }
}
