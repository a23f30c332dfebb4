/*
 * Fires BoundryReached when the windowed average goes strictly above UpperBoundary or below
 * LowerBoundary. Boundaries can be supplied lazily by callbacks. Before each evaluation,
 * UpdateBoundaries asks the callbacks only for boundaries still at their unset values. Once a
 * callback yields a value other than those, that boundary stays fixed.
 */
using System;

namespace Peldevio.ApplicationFramework.Common.Threshold
{
    public class DynamicSpanBoundaryMonitor<TBoundaryValueType> : BoundaryMonitor<TBoundaryValueType>
    {
        readonly Func<int> lowerBoundaryFunc;
        readonly Func<int> upperBoundaryFunc;

        public DynamicSpanBoundaryMonitor(int samplesCount, Func<TBoundaryValueType> loadSampleImplementation,
            Func<TBoundaryValueType, int> samplesTransformImplementation, int initialSampleInterval,
            Func<int> lowerBoundaryFunc = null, Func<int> upperBoundaryFunc = null, IBoundaryMonitorTimer timer = null)
            : base(samplesCount, loadSampleImplementation, samplesTransformImplementation, initialSampleInterval, timer)
        {
            this.lowerBoundaryFunc = lowerBoundaryFunc;
            this.upperBoundaryFunc = upperBoundaryFunc;
        }

        #region Properties
        public Func<int> LowerBoundaryFunc
        {
            get { return lowerBoundaryFunc; }
        }

        public Func<int> UpperBoundaryFunc
        {
            get { return upperBoundaryFunc; }
        }
        #endregion

        protected override void MonitorImplementation(TBoundaryValueType currentSampleValue, double mercurialAverage)
        {
            this.UpdateBoundaries();

            // Comparisons are strict: with UpperBoundary 50, an average of 50 does not fire and
            // 50.5 fires Upper. The two checks are independent, so both fire if LowerBoundary
            // exceeds UpperBoundary and the average lies between them.
            if (mercurialAverage > this.UpperBoundary)
            {
                this.FireBoundaryReached(currentSampleValue, mercurialAverage, ThresholdBoundary.Upper);
            }

            if (mercurialAverage < this.LowerBoundary)
            {
                this.FireBoundaryReached(currentSampleValue, mercurialAverage, ThresholdBoundary.Lower);
            }
        }

        private void UpdateBoundaries()
        {
            // LowerBoundary 0 counts as unset, so a callback returning 0 is asked again on every
            // evaluation.
            if (this.LowerBoundaryFunc != null && this.LowerBoundary == 0)
            {
                this.LowerBoundary = this.LowerBoundaryFunc();
            }

            // int.MaxValue is what Initialize puts in an unset UpperBoundary, so it is treated as
            // unset too.
            if ((this.UpperBoundary == 0 || this.UpperBoundary == int.MaxValue) && this.UpperBoundaryFunc != null)
            {
                this.UpperBoundary = this.UpperBoundaryFunc();
            }
        }
    }
}
