using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
    /// <summary>
    /// Cross reference for ActiveTrendEx
    /// <see cref="Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem" />
    /// </summary>
    [XmlTypeAttribute("TrendViewerItem")]
    public class TrendViewerCrossReferenceItem : CrossReferenceItem, ITrendViewerCrossReferenceItem
    {
        private int _trendWidth;
        private TimeSpan _timeRange;
        private string _timeRangeBoundDataItem;
        /// <summary>
        /// Set to null by the parameterless constructor. The serializer fills it when reading.
        /// </summary>
        private List<string> _dataSourceNames;

        /// <summary>
        /// serialization
        /// <see cref="Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem" />
        /// </summary>
        public TrendViewerCrossReferenceItem()
        {
        }

        /// <summary>
        /// The target property name and the source full name are always empty.
        /// </summary>
        public TrendViewerCrossReferenceItem(string targetFullName, int trendWidth, TimeSpan timeRange, string timeRangeBoundDataItem, List<string> dataSourceNames)
            : base(targetFullName, string.Empty, string.Empty)
        {
            TrendWidth = trendWidth;
            TimeRange = timeRange;
            TimeRangeBoundDataItem = timeRangeBoundDataItem;
            // The caller's list is stored as the same instance, not copied.
            DataSourceNames = dataSourceNames;
        }

        /// <summary>
        /// Gets the specified <see cref="ITrendViewerCrossReferenceItem)"/>.TrendWidth.
        /// </summary>
        /// <value>The <see cref="ITrendViewerCrossReferenceItem)"/>.TrendWidth</value>
        [XmlAttribute(AttributeName = "TrendWidth")]
        public virtual int TrendWidth
        {
            get { return _trendWidth; }
            set { _trendWidth = value; }
        }

        /// <summary>
        /// Gets the specified <see cref="ITrendViewerCrossReferenceItem)"/>.TimeRange.
        /// serialization @see cref="TrendViewerCrossReferenceItem.TimeRangeForSerialization"/>
        /// </summary>
        /// <value>The <see cref="ITrendViewerCrossReferenceItem)"/>.TimeRange</value>
        [XmlIgnore]
        public virtual TimeSpan TimeRange
        {
            get { return _timeRange; }
            set { _timeRange = value; }
        }

        /// <summary>
        /// Gets the specified <see cref="ITrendViewerCrossReferenceItem)"/>.TimeRangeBoundDataItem.
        /// </summary>
        /// <value>The <see cref="ITrendViewerCrossReferenceItem)"/>.TimeRangeBoundDataItem</value>
        [XmlAttribute(AttributeName = "TimeRangeBoundDataItem")]
        public virtual string TimeRangeBoundDataItem
        {
            get { return _timeRangeBoundDataItem; }
            set { _timeRangeBoundDataItem = value; }
        }

        /// <summary>
        /// Gets the specified <see cref="IMultipleSourcesCrossReferenceItem"/>.DataSourceNames.
        /// </summary>
        /// <value>The specified <see cref="IMultipleSourcesCrossReferenceItem"/>.DataSourceNames</value>
        [XmlArray("DataSourceNames")]
        [XmlArrayItem("DataSourceName")]
        public virtual List<string> DataSourceNames
        {
            get { return _dataSourceNames; }
            set { _dataSourceNames = value; }
        }

        /// <summary>
        /// Gets or sets the time range for serialization.
        /// </summary>
        /// <value>The serialization-value of TimeRange: xs:duration.</value>
        [XmlAttribute("TimeRange")]
        public string TimeRangeForSerialization
        {
            // Throws a FormatException on text that is not a valid duration.
            set { TimeRange = System.Xml.XmlConvert.ToTimeSpan(value); }
            get { return System.Xml.XmlConvert.ToString(TimeRange); }
        }

        #region ITrendViewerCrossReferenceItem Members

        int ITrendViewerCrossReferenceItem.TrendWidth
        {
            get { return TrendWidth; }
        }

        TimeSpan ITrendViewerCrossReferenceItem.TimeRange
        {
            get { return TimeRange; }
        }

        string ITrendViewerCrossReferenceItem.TimeRangeBoundDataItem
        {
            get { return TimeRangeBoundDataItem; }
        }

        /// <summary>
        /// The trend viewer holds no initial buffer (XamlTrendViewerInitialBufferSizeConverter
        /// removes it from saved screens), so no history is preloaded.
        /// </summary>
        TimeSpan ITrendViewerCrossReferenceItem.InitialBufferSize
        {
            get { return TimeSpan.Zero; }
        }

        #endregion

        #region IMultipleSourcesCrossReferenceItem Members

        /// <summary>
        /// Exposes the same list instance, so changes made through the interface change this item.
        /// </summary>
        IList<string> IMultipleSourcesCrossReferenceItem.DataSourceNames
        {
            get { return DataSourceNames; }
        }

        #endregion
    }
}
