/*
 * Adds a Checked property to the toggle button adapter, read and written directly on the adapted
 * CheckBox held in a typed field.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class CheckBoxCFAdapter : ToggleButtonCFAdapter
    {
        private CheckBox m_checkBoxCF;
        public override object AdaptedObject
        {
            get
            {
                return m_checkBoxCF;
            }
            set
            {
                // Casting before the base assignment means a non-CheckBox throws without updating
                // the base.
                m_checkBoxCF = (CheckBox)value;
                base.AdaptedObject = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Checked
        {
            get { return m_checkBoxCF.Checked; }
            set { m_checkBoxCF.Checked = value; }
        }
    }
}
