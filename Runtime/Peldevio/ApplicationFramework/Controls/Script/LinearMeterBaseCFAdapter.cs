/*
 * Gives scripts the range of a linear meter, mapping MinValue and MaxValue onto the control's
 * Minimum and Maximum. The generic base supplies Value and its change event.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class LinearMeterBaseCFAdapter : MeterCFAdapterBase<Controls.LinearMeterBaseCF>
    {
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual double MinValue
        {
            get { return this.LinearMeterBase.Minimum; }
            set { this.LinearMeterBase.Minimum = value; }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual double MaxValue
        {
            get { return this.LinearMeterBase.Maximum; }
            set { this.LinearMeterBase.Maximum = value; }
        }
        /// <summary>
        /// Returns null when the adapted object is not a LinearMeterBaseCF, and MinValue and
        /// MaxValue then throw NullReferenceException.
        /// </summary>
        private Controls.LinearMeterBaseCF LinearMeterBase
        {
            get
            {
                return this.AdaptedObject as Controls.LinearMeterBaseCF;
            }
        }
    }
}
