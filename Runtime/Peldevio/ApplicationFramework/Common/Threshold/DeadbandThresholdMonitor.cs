/*
 * Raises BoundryReached when the windowed average moves away from a stored baseline by more than
 * Deadband times that baseline, then adopts the triggering sample as the new baseline. Initialize,
 * run by Start, defaults Deadband and takes the first baseline with a direct read. The baseline is
 * therefore set before any average is compared.
 */
using System;

namespace Peldevio.ApplicationFramework.Common.Threshold
{
    public class DeadbandThresholdMonitor<TBoundaryValueType> : BoundaryMonitor<TBoundaryValueType>
    {
        #region Properties
        private TBoundaryValueType baselineValue;
        
        /// <summary>
        /// A fraction of the transformed baseline; Initialize replaces 0 with 1.0, which lets the
        /// average differ by up to the whole baseline before firing.
        /// </summary>
        private double deadband;
        public double Deadband
        {
            get { return deadband; }
            private set { deadband = value; }

        }
        #endregion

        #region Constructor(s)
        public DeadbandThresholdMonitor(int samplesCount,
            Func<TBoundaryValueType> loadSampleImplementation,
            Func<TBoundaryValueType, int> samplesTransformImplementation,
            int initialSampleInterval,
            double deadband,// value between 0-1
            IBoundaryMonitorTimer timer = null)
            : base(samplesCount, loadSampleImplementation, samplesTransformImplementation, initialSampleInterval, timer)
        {
            this.Deadband = deadband;
        }
        #endregion

        #region Public method
        public void UpdateBaseline(TBoundaryValueType value)
        {
            this.baselineValue = value;
        }

        public void UpdateBaseline()
        {
            this.baselineValue = this.ReadSample();
        }
        #endregion

        #region Base class override
        protected override void Initialize()
        {
            if (this.Deadband == 0.0)
            {
                this.Deadband = 1.0;
            }

            base.Initialize();
            // This read goes through the sample loader but is not added to ValueHistory.
            UpdateBaseline();
        }

        protected override void MonitorImplementation(TBoundaryValueType currentSampleValue, double mercurialAverage)
        {
            // The args always report ThresholdBoundary.Lower, whether the average rose or fell.
            var argsCopy = new BoundaryReachedEventArgs<TBoundaryValueType>
            {
                LatestValue = currentSampleValue,
                AverageValue = mercurialAverage,
                ThresholdBoundry = ThresholdBoundary.Lower
            };

            var baseline = this.TransformSampleValue(this.baselineValue);

            // Example: the baseline transforms to 100 and Deadband is 0.1, so the tolerance is 10.
            // An average of 108 returns quietly; 115 raises the event, and the baseline becomes
            // the current raw sample, not the average.
            if (Math.Abs(mercurialAverage - baseline) <= baseline * this.Deadband)
            {
                return;
            }

            this.OnBoundryReached(argsCopy);

            this.UpdateBaseline(currentSampleValue);
        }
        #endregion
    }
}
