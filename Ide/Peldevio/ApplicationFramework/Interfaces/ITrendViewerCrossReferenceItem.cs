using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A cross reference to a trend viewer (TrendViewerCrossReferenceItem implements it).
    /// </summary>
    public interface ITrendViewerCrossReferenceItem : IMultipleSourcesCrossReferenceItem
    {
        int TrendWidth { get; }
        TimeSpan TimeRange { get; }
        string TimeRangeBoundDataItem { get; }
        TimeSpan InitialBufferSize { get; }
    }
}
