/*
 * Builds the two kinds of threshold monitor from a caller-supplied value reader and int converter,
 * fixing their sample counts, intervals and boundaries from the constants below. Both monitors get
 * a lower boundary of 0 and an upper boundary of int.MaxValue.
 */
using Peldevio.ApplicationFramework.Common.Threshold;
using System;

internal static class ThresholdMonitorFactory
{
    private const int SpanInsideSampleInterval = 10000;
    private const int SpanOutsideSampleInterval = 30000;
    private const int DeadbandSampleInterval = 15000;
    private const double DeadbandRatio = 0.25;
    internal const double DefaultDeadbandRatio = 0.15;
    private const int SpanSampleCount = 3;
    private const int DeadbandSampleCount = 5;

    public static DynamicSpanBoundaryMonitor<T> CreateDynamicSpanMonitor<T>(Func<T> valueProvider, Func<T, int> valueConverter, Func<int> spanProvider)
    {
        // The span monitor takes 3 samples and reads its span from spanProvider; it gets intervals
        // of 10000 inside its boundaries and 30000 outside, and the inside value is also passed to
        // the constructor.
        DynamicSpanBoundaryMonitor<T> monitor = new DynamicSpanBoundaryMonitor<T>(SpanSampleCount, valueProvider, valueConverter, SpanInsideSampleInterval, spanProvider, null, null);
        monitor.InsideBoundarySampleInterval = SpanInsideSampleInterval;
        monitor.OutsideBoundarySampleInterval = SpanOutsideSampleInterval;
        monitor.LowerBoundary = 0;
        monitor.UpperBoundary = int.MaxValue;
        return monitor;
    }

    public static DeadbandThresholdMonitor<T> CreateDeadbandMonitor<T>(Func<T> valueProvider, Func<T, int> valueConverter)
    {
        // The deadband monitor takes 5 samples with a deadband ratio of 0.25 and uses the same
        // 15000 interval both inside and outside its boundaries.
        DeadbandThresholdMonitor<T> monitor = new DeadbandThresholdMonitor<T>(DeadbandSampleCount, valueProvider, valueConverter, DeadbandSampleInterval, DeadbandRatio, null);
        monitor.InsideBoundarySampleInterval = DeadbandSampleInterval;
        monitor.OutsideBoundarySampleInterval = DeadbandSampleInterval;
        monitor.LowerBoundary = 0;
        monitor.UpperBoundary = int.MaxValue;
        return monitor;
    }
}
