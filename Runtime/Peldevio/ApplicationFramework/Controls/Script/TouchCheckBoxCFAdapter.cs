/*
 * Exposes the Checked state of a TouchCheckBox.TouchCheckBoxCF to scripts. It re-raises the check
 * box's CheckStateChanged through the adapter, with the adapter as sender and empty arguments.
 */
using System;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class TouchCheckBoxCFAdapter : ControlCFAdapter
    {
        TouchCheckBox.TouchCheckBoxCF _checkBox;

        public override object AdaptedObject
        {
            get { return this._checkBox; }

            set
            {
                this._checkBox = (TouchCheckBox.TouchCheckBoxCF)value;
                base.AdaptedObject = value;

                // Subscribing here means changes are forwarded only once a check box has been
                // adapted. Checked likewise needs this setter to have run first.
                this._checkBox.CheckStateChanged += new EventHandler(this._checkBox_CheckStateChanged);
            }
        }

        public bool Checked
        {
            get { return this._checkBox.Checked; }
            set { this._checkBox.Checked = value; }
        }

        public event EventHandler CheckStateChanged
        {
            add { this.m_CheckStateChanged += value; }
            remove { this.m_CheckStateChanged -= value; }
        }

        /// <summary>
        /// Backing delegate for CheckStateChanged. Handlers added through either event land in the
        /// same list.
        /// </summary>
        public event EventHandler m_CheckStateChanged;

        protected virtual void FireCheckStateChanged()
        {
            if (m_CheckStateChanged != null) m_CheckStateChanged(this, EventArgs.Empty);
        }

        void _checkBox_CheckStateChanged(object sender, EventArgs e)
        {
            this.FireCheckStateChanged();
        }
    }
}
