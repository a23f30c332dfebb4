/*
 * Adds a scriptable Checked property on top of the toggle button adapter for RadioButton controls.
 */
using Peldevio.ApplicationFramework.Controls.Controls;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class RadioButtonCFAdapter : ToggleButtonCFAdapter
    {
        /// <summary>
        /// Typed copy of the adapted object; the setter's cast rejects anything else.
        /// </summary>
        RadioButton m_RadioButton;

        public override object AdaptedObject
        {
            get
            {
                return m_RadioButton;
            }

            set
            {
                m_RadioButton = (RadioButton)value;
                base.AdaptedObject = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool Checked
        {
            get { return m_RadioButton.Checked; }
            set { m_RadioButton.Checked = value; }
        }
    }
}
