/*
 * Carries the newest raw sample, the average of the window's transformed samples and the boundary
 * concerned to BoundryReached handlers.
 */
using System;

namespace Peldevio.ApplicationFramework.Common.Threshold
{
    public class BoundaryReachedEventArgs<TBoundaryValueType> : EventArgs
    {
        TBoundaryValueType latestValue;

        public TBoundaryValueType LatestValue
        {
            get { return latestValue; }
            set { latestValue = value; }
        }

        double average;

        public double AverageValue
        {
            get { return average; }
            set { average = value; }
        }

        private ThresholdBoundary boundary;

        /// <summary>
        /// DeadbandThresholdMonitor always sets Lower here, whichever way the average moved.
        /// </summary>
        public ThresholdBoundary ThresholdBoundry
        {
            get { return boundary; }
            set { boundary = value; }
        }
    }
}
