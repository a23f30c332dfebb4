/*
 * Holds subscription timing settings. OpcUaSubscriptionSettings fills in defaults for sampling
 * interval and queue size when they are given as zero. SubscriptionItemData is an immutable value
 * that carries a cookie alongside already-chosen timing values.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    internal readonly struct SubscriptionItemData
    {
        public int Cookie { get; }
        public double PublishingInterval { get; }
        public double SamplingInterval { get; }
        public uint QueueSize { get; }
        
        public SubscriptionItemData(int cookie, double publishingInterval, double samplingInterval, uint queueSize)
        {
            Cookie = cookie;
            PublishingInterval = publishingInterval;
            SamplingInterval = samplingInterval;
            QueueSize = queueSize;
        }
    }

    internal class OpcUaSubscriptionSettings
    {
        internal OpcUaSubscriptionSettings(double publishingInterval, double samplingInterval, uint queueSize)
        {
            PublishingInterval = publishingInterval;

            // A zero sampling interval means "sample at the publishing rate".
            SamplingInterval = samplingInterval == 0
                ? publishingInterval
                : samplingInterval;

            // A zero queue size is derived from the two intervals. For publishing 1000 and
            // sampling 300, Ceiling(3.33) gives 4, so four samples fit in one publish cycle. If
            // the effective sampling interval is zero or negative, the queue size falls back to 1,
            // which avoids dividing by zero.
            QueueSize = queueSize == 0
                ? SamplingInterval <= 0
                    ? 1u
                    : Convert.ToUInt32(Math.Ceiling(PublishingInterval / SamplingInterval))
                : queueSize;
        }

        internal double PublishingInterval { get; }
        internal double SamplingInterval { get; }
        internal uint QueueSize { get; }
    }
}
