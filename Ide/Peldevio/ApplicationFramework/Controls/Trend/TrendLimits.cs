/*
 * Constant lower and upper bounds for the major and minor tick counts on a trend's value scale.
 */
namespace Peldevio.ApplicationFramework.Controls.Trend
{
    public static class TrendLimits
    {
        public const int MaxValueScaleMajorTickCount = 51;
        public const int MinValueScaleMajorTickCount = 2;
        public const int MaxValueScaleMinorTickCount = 30;
        /// <summary>
        /// Zero allows a value scale with no minor ticks.
        /// </summary>
        public const int MinValueScaleMinorTickCount = 0;
    }
}
