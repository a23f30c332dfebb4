/*
 * Wraps a Windows Forms control for scripts and re-raises its Click as the adapter's own Click
 * event, with the adapter as sender. Setting AdaptedObject stores the control, subscribes OnClick
 * and then passes the object to the base adapter. FireClick invokes handlers only when at least
 * one is attached.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ToggleButtonCFAdapter : WindowsControlCFAdapter, IToggleButtonAdapter
    {
        private Control adaptedDescription = null;

        public override object AdaptedObject
        {
            get { return adaptedDescription; }
            set
            {
                adaptedDescription = (Control)value;
                adaptedDescription.Click += new System.EventHandler(this.OnClick);
                base.AdaptedObject = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler Click;

        protected virtual void FireClick()
        {
            if (!System.Object.ReferenceEquals(Click, null))
            {
                Click(this, EventArgs.Empty);
            }
        }

        private void OnClick(Object sender, EventArgs e)
        {
            FireClick();
        }

        /// <summary>
        /// The interface event adds to and removes from the same handler list as the public Click.
        /// </summary>
        event EventHandler IToggleButtonAdapter.Click
        {
            add { Click += value; }
            remove { Click -= value; }
        }
    }
}
