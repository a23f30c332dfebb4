/*
 * Turns a trend's time span and pixel width into a sampling interval, a buffer size and a
 * per-update pixel shift. All three start from milliseconds per pixel and never sample faster than
 * a minimum interval, which is worked out on first use and cached.
 */
using System;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Trend
{
    public class TrendViewerHelper
    {
        public const string DataSourceNameAttributeName = "DataSourceName";
        public const string TimeRangeBoundDataItemAttributeName = "TimeRangeBoundDataItem";
        public const string TrendNameAttributeName = "Name";
        public const string TrendWidthAttributeName = "TrendWidth";
        public const string TimeRangeAttributeName = "TimeRange";
        public const string TrendViewerElementName = "TrendViewer";
        public const string GlobalDataItemsElementName = "GlobalDataItems";
        public const string GlobalDataItemElementName = "GlobalDataItem";
        public const string LogItemElementName = "LogItem";
        public const string LogItemsElementName = "LogItems";
        public const string TrendDataSourcesElementName = "TrendDataSources";

        private const int CeMinSamplingTimeInMs = 1000;
        private const int DefaultMinSamplingTimeInMs = 100;

        private readonly ILazy<IFastLoggingFeatureLogicService> m_fastLoggingFeatureLogicServiceIde;

        int? m_minSamplingTimeInMsFast = null;

        public TrendViewerHelper() : this(ServiceContainerCF.GetServiceLazy<IFastLoggingFeatureLogicService>()) { }
        public TrendViewerHelper(ILazy<IFastLoggingFeatureLogicService> fastLoggingFeatureLogicServiceIde)
        {
            m_fastLoggingFeatureLogicServiceIde = fastLoggingFeatureLogicServiceIde;
            
        }

        /// <summary>
        /// Example: 60 000 ms over 240 px is 250 ms per pixel, above a 100 ms minimum;
        /// Math.Round(2.5) rounds to even, giving 200 ms.
        /// </summary>
        public int GetSamplingInterval(TimeSpan timeSpan, int trendWidth)
        {
            var calcInterval = MillisecondsPerPixel(timeSpan, trendWidth);

            if(calcInterval <= MinSamplingTimeInMs)
                return MinSamplingTimeInMs;

            return (int) (Math.Round(calcInterval/100)*100);
        }

        /// <summary>
        /// Example: 60 000 ms sampled every 200 ms gives a buffer of 300 values; Ceiling adds one
        /// slot when the span doesn't divide evenly.
        /// </summary>
        public int GetBufferSize(TimeSpan timeSpan, int trendWidth)
        {
            var samplingInterval = GetSamplingInterval(timeSpan, trendWidth);
            return (int) Math.Ceiling(timeSpan.TotalMilliseconds/samplingInterval);
        }

        /// <summary>
        /// Calculates the time duration per pixel. Represents how many ms (time unit) are represented per pixel.
        /// </summary>
        private double MillisecondsPerPixel(TimeSpan timeSpan, int trendWidth)
        {
            // A zero width would divide by zero, so the minimum interval is returned instead, and
            // sampling then uses that minimum.
            if (trendWidth == 0)
                return MinSamplingTimeInMs;

            return timeSpan.TotalMilliseconds/trendWidth;
        }

        /// <summary>
        /// remainingPartOfPixel carries the rounding error into the next call so the total shift
        /// keeps pace with time. Example at 200 ms over 250 ms per pixel: 0.8 gives 1, leaving
        /// -0.2; then 0.6 gives 1, leaving -0.4; then 0.4 gives 0, leaving 0.4. The carried value
        /// can be negative.
        /// </summary>
        public int GetPixelsToShift(TimeSpan timeSpan, int trendWidth, ref double remainingPartOfPixel)
        {
            double shift = GetSamplingInterval(timeSpan, trendWidth) / MillisecondsPerPixel(timeSpan, trendWidth) + remainingPartOfPixel;
            int wholeShifts = 0;
            wholeShifts = (int)Math.Round(shift);
            remainingPartOfPixel = shift - wholeShifts;
            return wholeShifts;
        }

        /// <summary>
        /// Computed on the first read and cached in m_minSamplingTimeInMsFast, so later changes to
        /// the fast logging service don't affect this instance.
        /// </summary>
        private int MinSamplingTimeInMs 
        {
            get
            {
                if (m_minSamplingTimeInMsFast == null)
                    m_minSamplingTimeInMsFast = CalcMinSamplingTimeInMs();

                return m_minSamplingTimeInMsFast.Value;
            }
        }

        /// <summary>
        /// Off CE the minimum is 100 ms. On CE it is the fast logging minimum times 1000 when that
        /// feature is available, otherwise 1000 ms. The lazy service is resolved only on the CE
        /// path.
        /// </summary>
        private int CalcMinSamplingTimeInMs()
        {
            if (!PeldevioApplication.IsCompiledForCE)
                return DefaultMinSamplingTimeInMs;

            if (m_fastLoggingFeatureLogicServiceIde.Value.IsFeatureAvailable(null, true))
            {
                return Convert.ToInt32(m_fastLoggingFeatureLogicServiceIde.Value.GetMinLogInterval(null) * 1000);

            }

            return CeMinSamplingTimeInMs;
        }

    }
}
