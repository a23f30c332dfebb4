/*
 * Lets scripts read and set a progress bar's value and range as doubles, while the control itself
 * stores integers.
 */
using Peldevio.ApplicationFramework.Controls.Controls;
using System.ComponentModel;
namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ProgressBarCFAdapter : WindowsControlCFAdapter
    {
        public ProgressBarCFAdapter()
        {
        }

        private ProgressBar m_ProgressBar;

        [EditorBrowsable(EditorBrowsableState.Always)]
        public double Value
        {
            get { return m_ProgressBar.Value; }
            // The cast truncates toward zero: setting 42.9 stores 42, and reading it back gives
            // 42.0.
            set { m_ProgressBar.Value = (int)value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public double Maximum
        {
            // Casts to OpenNETCF ProgressBar2, so Minimum and Maximum only work when the adapted
            // bar is that type; otherwise the cast throws.
            get { return ((OpenNETCF.Windows.Forms.ProgressBar2)m_ProgressBar).Maximum; }
            set { ((OpenNETCF.Windows.Forms.ProgressBar2)m_ProgressBar).Maximum = (int)value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public double Minimum
        {
            get { return ((OpenNETCF.Windows.Forms.ProgressBar2)m_ProgressBar).Minimum; }
            set { ((OpenNETCF.Windows.Forms.ProgressBar2)m_ProgressBar).Minimum = (int) value; }
        }

        public override object AdaptedObject
        {
            get
            {
                // Returns the typed field set below, not the base class value.
                return m_ProgressBar;
            }

            set
            {
                m_ProgressBar = (ProgressBar)value;
                base.AdaptedObject = value;
            }
        }
    }
}
