/*
 * A TeeChart Pocket chart that raises Invalidating before each DoInvalidate reaches the base
 * class, so handlers run before the base invalidation.
 */
using System;

namespace Peldevio.ApplicationFramework.Controls.Chart 
{
    public class TChartControl : Steema.TeeChart.Pocket.TChart
    {
        #region Public Events
        public event EventHandler Invalidating;
        #endregion

        #region Overrides
        public override void DoInvalidate()
        {
            FireInvalidating();
            base.DoInvalidate();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Fire the Invalidating-Event
        /// </summary>
        private void FireInvalidating()
        {
            // With no subscribers the event is null and nothing is raised.
            if (Invalidating != null)
            {
                Invalidating(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
