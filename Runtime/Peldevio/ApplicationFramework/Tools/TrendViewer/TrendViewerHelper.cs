using System;

namespace Peldevio.ApplicationFramework.Tools.TrendViewer
{
    /// <summary>
    /// Sizes a trend viewer's cache: the time range is sampled once for each point of the trend's
    /// width (historyInterval).
    /// </summary>
    internal sealed class TrendViewerHelper
    {
        /// <summary>
        /// Gets the sampling interval in milliseconds (at least 1).
        /// </summary>
        public int GetSamplingInterval(TimeSpan period, int historyInterval)
        {
            return (int)Math.Max(1, period.TotalMilliseconds / Math.Max(1, historyInterval));
        }

        /// <summary>
        /// Gets the number of samples the time range holds at that interval.
        /// </summary>
        public int GetBufferSize(TimeSpan period, int historyInterval)
        {
            return (int)Math.Ceiling(period.TotalMilliseconds / GetSamplingInterval(period, historyInterval));
        }
    }
}
