/*
 * Keeps the time-ordered samples of one trend curve and turns each into a CurveData with a screen
 * pixel height. Live samples enter through InsertDataSample and history through
 * UpdateWithHistoricalData; both go through AddDataToCurveData, which records the sample in
 * _lastChartedCurveData and appends it to the list. After each add, samples that have scrolled off
 * the left edge are trimmed. One lock object guards the list across insert, trim, clone and
 * lookup, so readers take snapshots or answers from a consistent list.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Database;
using Peldevio.ApplicationFramework.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Trend
{
    public class CurveLogic
    {
        /// <summary>
        /// Guards _curveDatas. RemoveSamplesOutOfScale locks it again inside insert and update,
        /// which works because a C# lock can be re-entered by the thread that holds it.
        /// </summary>
        private readonly object _syncObject;  
        private readonly ILazy<IDateTimeEditService> _dateTimeEditService;
        /// <summary>
        /// Holds the last sample added, with its time, value and pixel height. Its Time keeps the
        /// default year-1 value until the first sample arrives.
        /// </summary>
        private CurveData _lastChartedCurveData;
        private readonly List<CurveData> _curveDatas = new List<CurveData>();
        private List<CurveData> CurveDatas
        {
            get { return _curveDatas; }
        }
       
        public ITrendViewerCanvas TrendViewerCanvas { get; set; }

        public string ExpressionName { get; set; }

        public CurveLogic()
            : this(ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
        {
        }

        public CurveLogic(ILazy<IDateTimeEditService> dateTimeEditService)
        {
            _dateTimeEditService = dateTimeEditService;
            _syncObject = new object();
        }

        public int CurveDataCount
        {
            get { return CurveDatas.Count; }
        }

        public void InsertDataSample(DateTime dateTime, object sampleValue)
        {
            lock (_syncObject)
            {
                // Nothing has been charted yet, so there is no previous time to compare with.
                if (IsLastChartedCurveDataEmpty())
                {
                    AddDataToCurveData(dateTime, sampleValue);
                    return;
                }

                // A sample older than the last one means time went backwards, so the curve starts
                // again from this sample rather than being drawn out of order.
                if (IsPastDate(dateTime))
                {
                    CurveDatas.Clear();
                    AddDataToCurveData(dateTime, sampleValue);
                    return;
                }

                AddDataToCurveData(dateTime, sampleValue);
                RemoveSamplesOutOfScale();
            }
        }

        public CurveData GetLatestCurveData()
        {
            return _lastChartedCurveData;
        }

        private bool IsPastDate(DateTime dateTime)
        {
            return dateTime.Ticks < _lastChartedCurveData.Time.Ticks;
        }

        private bool IsLastChartedCurveDataEmpty()
        {
            return _lastChartedCurveData.Time.Year == 1;
        }

        public void UpdateWithHistoricalData(IList<ILogData> logDataList, DateTime endTime)
        {
           lock(_syncObject)
            {
                DateTime dateTime = default(DateTime);
                // The list is cleared before the empty check, so an empty history leaves an empty
                // curve.
                _curveDatas.Clear();

                if (logDataList.Count == 0)
                    return;

                for (int index = 0; index < logDataList.Count; ++index)
                {
                    dateTime = logDataList[index].LogTime;
                    AddDataToCurveData(dateTime, logDataList[index].LogValue);
                }
                // Repeats the last logged value at endTime so the line runs flat to the end of the
                // window. If endTime is 12:00 but the local time is 11:30, the point goes at
                // 11:30.
                AddValueToCurveData(endTime, logDataList.Last().LogValue);
                RemoveSamplesOutOfScale();
            }
        }

        private void AddValueToCurveData(DateTime dateTime, object value)
        {
            var currentTime = _dateTimeEditService.Value.LocalTime;
            if (dateTime > currentTime)
                AddDataToCurveData(currentTime, value);
            else
                AddDataToCurveData(dateTime, value);
        }

        private void AddDataToCurveData(DateTime dateTime, object rawValue)
        {
            _lastChartedCurveData.Time = dateTime;

            VariantValue variant = rawValue as VariantValue;
            // A VariantValue of good quality goes through the expression and is plotted from its
            // Double.
            if (IsQualityGood(variant))
            {
                variant = ApplyExpression(variant);
                _lastChartedCurveData.Value = variant;
                _lastChartedCurveData.PixelValue = CalculateValuePosition(variant.Double);

                CurveDatas.Add(_lastChartedCurveData);
                return;
            }

            // Values that are not good, and values that DBNullValidation reports as null, get
            // int.MinValue as their pixel value, which marks a gap in the line.
            if (!HasRawValue(rawValue))
            {
                _lastChartedCurveData.Value = rawValue;
                _lastChartedCurveData.PixelValue = int.MinValue;
                CurveDatas.Add(_lastChartedCurveData);
                return;
            }

            object result = ApplyExpression(rawValue);

            _lastChartedCurveData.Value = result;
            _lastChartedCurveData.PixelValue = CalculateValuePosition(Convert.ToDouble(result));

            CurveDatas.Add(_lastChartedCurveData);
        }

        private VariantValue ApplyExpression(VariantValue value)
        {
            if (string.IsNullOrEmpty(ExpressionName))
                return value;

            return GlobalsBase.Instance.ApplyExpression(ExpressionName, value);
        }

        private object ApplyExpression(object value)
        {
            if (string.IsNullOrEmpty(ExpressionName))
                return value;

            return GlobalsBase.Instance.ApplyExpression(ExpressionName, new VariantValue(value, Core.Api.DataSource.DataQuality.Good));
        }

        private static bool HasRawValue(object value)
        {
            if (value is VariantValue)
                return false;

            return !DBNullValidation.IsNull(value);
        }

        private static bool IsQualityGood(VariantValue variant)
        {
            return variant != null && variant.Quality == Core.Api.DataSource.DataQuality.Good;
        }

        public bool IsValueGood(int currentValue)
        {
            return currentValue != int.MinValue;
        }

        /// <summary>
        /// Two gap markers in a row mean there is nothing to draw between them.
        /// </summary>
        public bool ShouldValueBeIgnored(int currentValue, int previousValue)
        {
            return currentValue == int.MinValue && previousValue == int.MinValue;
        }

        public int CalculateValuePosition( double value)
        {
            // Needs TrendViewerCanvas to be set. Pixel values are fixed when a sample is added, so
            // later changes to the value scale do not move stored samples.
            return (int)TrendViewerLogic.GetValuePosition(value, ValueScaleMinimum, ValueScaleMaximum, TrendViewerCanvas.CanvasHeight);
        }

        private bool IsDateTimeBacyDefaultScale(DateTime dateTime)
        {
            return TrendViewerLogic.DateTimeToDouble(dateTime) < TrendViewerCanvas.TimeScaleMinimum;
        }

        private void RemoveSamplesOutOfScale()
        {
            if (TrendViewerCanvas == null)
                return;

            lock (_syncObject)
            {
                // Drops the oldest sample only while the oldest two both lie before the time scale
                // minimum, so one point stays off-screen and the line still enters at the left
                // edge. With times 1, 2, 3 and a minimum of 2.5, the sample at 1 is dropped, and
                // the trim stops at 3.
                while (CurveDatas.Count >= 2)
                    if (IsDateTimeBacyDefaultScale(CurveDatas[0].Time) && IsDateTimeBacyDefaultScale(CurveDatas[1].Time))
                        CurveDatas.RemoveAt(0);
                    else
                        break;
            }
        }

        public List<CurveData> GetCurveDataListClone()
        {
            // Returns a shallow copy so callers can enumerate it while other threads add samples.
            lock (_syncObject)
                return new List<CurveData>(CurveDatas);
        }

        public object GetCurveValueAtTime(DateTime time)
        {
            // The count is checked again inside the lock because another thread may clear the list
            // in between.
            if (CurveDataCount == 0)
                return null;

            lock (_syncObject)
            {
                if (CurveDataCount == 0 || IsInFuture(time))
                    return null;

                // Looks backwards for the newest sample at or before the time, so the value holds
                // steady until the next sample. A time earlier than every sample gives null.
                foreach (var data in Enumerable.Reverse(CurveDatas))
                    if (data.Time <= time)
                        return data.Value;
            }

            return null;
        }

        private bool IsInFuture(DateTime time)
        {
            var endTime = CurveDatas.Last();
            // A time after the last sample still counts as current up to the local time. With the
            // last sample at 10:00 and the clock at 10:05, a query for 10:03 returns the last
            // value, while 10:06 returns null.
            if (endTime.Time >= time)
                return false;

            return time > _dateTimeEditService.Value.LocalTime;
        }

        public double ValueScaleMaximum { get; set; }

        public double ValueScaleMinimum { get; set; }
    }
}
