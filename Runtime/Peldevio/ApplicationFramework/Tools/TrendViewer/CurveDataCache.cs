/*
 * Keeps a fixed-size history of timestamped samples for one data source, so a trend view can draw
 * a curve over a chosen time window. Samples go into a circular buffer, either directly through
 * Add or by reading the data source's current value and stamping it with the local time from the
 * date-time service. GetRange walks the buffer's slots from the one after Current to the end, then
 * from the start up to Current, and collects the samples that fall in the window. Callers reach
 * every member through ICurveDataCache, whose explicit members forward to protected virtual ones
 * that subclasses may override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DataLogger;

namespace Peldevio.ApplicationFramework.Tools.TrendViewer
{
    public class CurveDataCache : ICurveDataCache, ICloneable
    {
        private readonly CircularBufferList<ILogData> logDataCircularBuffer;
        private readonly ILazy<IDateTimeEditService> dateTimeService;

        private int intervalField;
        private IValue dataSourceField;
        private string dataSourceNameField;
        private readonly IList<string> trendViewerReferencesField;

        /// <summary>
        /// Starts with an empty reference list and a new buffer of bufferSize slots, and takes the
        /// date-time service from the service container.
        /// </summary>
        public CurveDataCache(int samplingInterval, int bufferSize, string dataSourceName, IValue dataSource)
            : this(samplingInterval, dataSourceName, dataSource, new List<string>(), new CircularBufferList<ILogData>(bufferSize), ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
        {
        }

        private CurveDataCache(int samplingInterval, string dataSourceName, IValue dataSource, IList<string> trendViewerReferences,
                        CircularBufferList<ILogData> logData, ILazy<IDateTimeEditService> dateTimeService)
        {
            this.SamplingInterval = samplingInterval;

            this.DataSource = dataSource;
            this.DataSourceName = dataSourceName;
            this.trendViewerReferencesField = trendViewerReferences;
            this.logDataCircularBuffer = logData;
            // Assigning the buffer's own capacity changes nothing, unless that capacity is below
            // 1, in which case the setter raises it to 1.
            this.Capacity = logDataCircularBuffer.Capacity;
            this.dateTimeService = dateTimeService;
        }

        #region ICurveDataCache members
        protected virtual int SamplingInterval
        {
            get { return this.intervalField; }
            set { this.intervalField = value; }
        }

        protected virtual int Capacity
        {
            get
            {
                return this.logDataCircularBuffer.Capacity;
            }
            set
            {
                // Values below 1, including zero and negatives, become 1. An unchanged value
                // returns early so that ChangeCapacity is not called.
                int capacity = System.Math.Max(1, value);
                if (capacity == logDataCircularBuffer.Capacity)
                {
                    return;
                }

                logDataCircularBuffer.ChangeCapacity(capacity);
            }
        }

        protected virtual IValue DataSource
        {
            get
            {
                return this.dataSourceField;
            }
            private set
            {
                this.dataSourceField = value;
            }
        }

        protected virtual string DataSourceName
        {
            get
            {
                return this.dataSourceNameField;
            }
            private set
            {
                this.dataSourceNameField = value;
            }
        }

        protected virtual IList<string> TrendViewerReferences
        {
            get
            {
                return this.trendViewerReferencesField;
            }
        }

        protected virtual bool IsEmpty
        {
            get
            {
                return this.logDataCircularBuffer.IsEmpty;
            }
        }

        protected virtual void Add(ILogData logData)
        {
            this.logDataCircularBuffer.Add(logData);
        }

        /// <summary>
        /// Does nothing when no data source is set. Otherwise it records the source's current value
        /// together with the service's local time.
        /// </summary>
        protected virtual void AddLatestCurveDataToCache()
        {
            if (this.DataSource == null)
            {
                return;
            }

            ILogData logData = new LogData(this.DataSource.Value, this.dateTimeService.Value.LocalTime);
            logDataCircularBuffer.Add(logData);
        }

        protected virtual ILogData GetOldest()
        {
            return this.logDataCircularBuffer.GetOldest();
        }

        /// <summary>
        /// Returns the samples from startTime to stopTime, plus the sample just before the first
        /// one that is newer than startTime, so the curve can reach the left edge. If nothing
        /// qualifies, it returns only the newest sample. Example: with samples at 10:00, 10:01 and
        /// 10:02, the window 10:00:30 to 10:02 yields 10:00, 10:01 and 10:02, while the window
        /// 10:05 to 10:06 yields just 10:02.
        /// </summary>
        protected virtual IList<ILogData> GetRange(DateTime startTime, DateTime stopTime)
        {
            var logDataCollection = new List<ILogData>();
            if (this.logDataCircularBuffer.IsEmpty)
            {
                return logDataCollection;
            }

            // If even the oldest sample is later than stopTime, the window lies entirely before
            // the stored data.
            if (!this.DataIsExist(stopTime))
            {
                return logDataCollection;
            }

            // Scans the slots from this index to the end first, then wraps round to the slots
            // before it.
            int circularBufferCurrentAddress = this.logDataCircularBuffer.Current + 1;
            this.AddRangeReverse(logDataCollection, circularBufferCurrentAddress, stopTime, startTime);

            if (circularBufferCurrentAddress != 0)
            {
                this.AddRange(logDataCollection, circularBufferCurrentAddress, stopTime, startTime);
            }

            // The window held no sample, either because every sample is older than startTime or
            // because the scan stopped early. The newest one stands in so the caller always gets
            // at least one point.
            if (logDataCollection.Count == 0)
            {
                ILogData defaultLogData = this.logDataCircularBuffer.GetNewest();
                logDataCollection.Add(defaultLogData);
            }

            return logDataCollection;
        }

        protected virtual void Clear()
        {
            this.logDataCircularBuffer.Clear();
        }

        protected virtual object Clone()
        {
            CircularBufferList<ILogData> logData = this.logDataCircularBuffer.Clone() as CircularBufferList<ILogData>;
            // The reference names go into a new list, so the clone's list and this one's can
            // change independently. The data source and the date-time service instances are shared
            // with the clone.
            var cloneObj = new CurveDataCache(SamplingInterval, DataSourceName, DataSource, TrendViewerReferences.ToList(), logData, dateTimeService);
            return cloneObj;
        }

        /// <summary>
        /// False when the buffer has no oldest entry or the oldest entry is later than stopTime.
        /// </summary>
        private bool DataIsExist(DateTime stopTime)
        {
            ILogData logData = GetOldest();
            if (logData == null)
            {
                return false;
            }

            if (logData.LogTime > stopTime)
            {
                return false;
            }

            return true;
        }

        private void AddRangeReverse(IList<ILogData> logDataCollection, int index, DateTime stopTime, DateTime startTime)
        {
            // Stops at the first empty slot or the first sample later than stopTime.
            for (int i = index; i < logDataCircularBuffer.Capacity && DataIsNewerThanStopTime(i, stopTime); i++)
            {
                AddLogDataToCollection(i, startTime, logDataCollection);
            }
        }

        private void AddRange(IList<ILogData> logDataCollection, int index, DateTime stopTime, DateTime startTime)
        {
            // Covers slots 0 to index - 1, the part that wraps round after the end of the buffer.
            for (int i = 0; i < index && DataIsNewerThanStopTime(i, stopTime); i++)
            {
                AddLogDataToCollection(i, startTime, logDataCollection);
            }
        }

        private void AddLogDataToCollection(int i, DateTime startTime, IList<ILogData> logDataCollection)
        {
            // Samples before startTime are skipped but do not end the scan, because later slots
            // may still fall inside the window.
            if (DataIsOlderThanStartTime(i, startTime))
            {
                return;
            }

            // Only a sample strictly newer than startTime pulls in its predecessor. A sample
            // stamped exactly at startTime already marks the left edge.
            if (CurrentElementIsTheFirstToAdd(i, startTime))
            {
                AddPreviousElement(i, logDataCollection);
            }

            logDataCollection.Add(this.logDataCircularBuffer.Get(i));
        }

        private void AddPreviousElement(int i, IList<ILogData> logDataCollection)
        {
            // The predecessor is added only ahead of the first collected sample.
            if (logDataCollection.Count != 0)
            {
                return;
            }

            int previousElementIndex = i - 1;
            // Slot 0's predecessor is the last slot, because the buffer wraps round.
            if (previousElementIndex < 0)
            {
                previousElementIndex = Capacity - 1;
            }

            // The slot at Current holds the newest sample, so it cannot come before this one in
            // time and is left out.
            if (previousElementIndex == logDataCircularBuffer.Current)
            {
                return;
            }

            ILogData oldLogData = logDataCircularBuffer.Get(previousElementIndex);
            if (oldLogData != null)
            {
                logDataCollection.Add(oldLogData);
            }
        }

        private bool DataIsNewerThanStopTime(int i, DateTime stopTime)
        {
            // Holds while the slot is filled and its sample is at or before stopTime, so both
            // scans end at the first empty slot.
            return logDataCircularBuffer.Get(i) != null && logDataCircularBuffer.Get(i).LogTime <= stopTime;
        }

        private bool DataIsOlderThanStartTime(int i, DateTime startTime)
        {
            return logDataCircularBuffer.Get(i).LogTime < startTime;
        }

        private bool CurrentElementIsTheFirstToAdd(int i, DateTime startTime)
        {
            return logDataCircularBuffer.Get(i).LogTime > startTime;
        }
        #endregion

        #region ICloneable members
        /// <summary>
        /// Hands the call to the protected virtual Clone, so an override in a subclass also applies
        /// through ICloneable.
        /// </summary>
        object System.ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion

        #region CurveDataCache ICurveDataCache explicit implementation
        int ICurveDataCache.SamplingInterval
        {
            get
            {
                return SamplingInterval;
            }
            set
            {
                SamplingInterval = value;
            }
        }

        IValue ICurveDataCache.DataSource
        {
            get { return DataSource; }
        }

        void ICurveDataCache.Clear()
        {
            this.Clear();
        }

        string ICurveDataCache.DataSourceName
        {
            get { return this.DataSourceName; }
        }

        IList<string> ICurveDataCache.TrendViewerReferences
        {
            get
            {
                return this.TrendViewerReferences;
            }
        }

        int ICurveDataCache.Capacity
        {
            get
            {
                return this.Capacity;
            }
            set
            {
                this.Capacity = value;
            }
        }

        bool ICurveDataCache.IsEmpty
        {
            get { return this.IsEmpty; }
        }

        void ICurveDataCache.Add(ILogData logData)
        {
            this.Add(logData);
        }

        void ICurveDataCache.AddLatestCurveDataToCache()
        {
            this.AddLatestCurveDataToCache();
        }

        ILogData ICurveDataCache.GetOldest()
        {
            return this.GetOldest();
        }

        IList<ILogData> ICurveDataCache.GetRange(DateTime startTime, DateTime stopTime)
        {
            return this.GetRange(startTime, stopTime);
        }
        #endregion
    }
}
