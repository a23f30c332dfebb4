using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// This class adapts a ProgressBar object for use with the Peldevio InSight scripting system.
    /// </summary>
    public class ProgressBarAdapter : ColorElementAdapter
    {
        #region Fields
        /// <summary>
        /// Holds the same object as base.AdaptedObject; it stays null until AdaptedObject is set,
        /// and until then every property below throws.
        /// </summary>
        private ProgressBar m_ProgressBar;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets the value of the progress.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public double Value
        {
            get
            {
                return m_ProgressBar.Value;
            }
            set
            {
                // Value, Minimum and Maximum go straight to the WPF RangeBase, which coerces the
                // value into the range from Minimum to Maximum.
                m_ProgressBar.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the upper bounds of the ProgressBar.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public double Maximum
        {
            get
            {
                return m_ProgressBar.Maximum;
            }
            set
            {
                m_ProgressBar.Maximum = value;
            }
        }

        /// <summary>
        /// Gets or sets the lower bounds of the ProgressBar.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public double Minimum
        {
            get
            {
                return m_ProgressBar.Minimum;
            }
            set
            {
                m_ProgressBar.Minimum = value;
            }
        }

        /// <summary>
		/// The name of the ProgressBar.
		/// </summary>
        public override string Name
        {
            get
            {
                // This override is read-only and returns the control's own Name.
                return m_ProgressBar.Name;
            }
        }

        /// <summary>
		/// The underlying native windows control.
		/// </summary>
        public override object AdaptedObject
        {
            get
            {
                return m_ProgressBar;
            }
            set
            {
                // The cast throws for a value that is not a ProgressBar before the base setter is
                // updated.
                m_ProgressBar = (ProgressBar)value;
                base.AdaptedObject = value;
            }
        }

        #endregion Properties

    }
}
