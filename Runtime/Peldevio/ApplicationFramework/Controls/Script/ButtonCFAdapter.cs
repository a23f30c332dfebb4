/*
 * Relays a Button control's Click to scripts: setting the adapted object subscribes to the
 * button's Click, and each click raises the adapter's own Click with the adapter as sender and
 * empty arguments.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ButtonCFAdapter : TextControlCFAdapter, IButtonAdapter
    {
        private Button m_buttonCF;
        public override object AdaptedObject
        {
            get
            {
                return m_buttonCF;
            }
            set
            {
                m_buttonCF = (Button)value;
                // Each assignment adds a subscription and none is removed, so assigning the same
                // button twice raises Click twice per press, and a replaced button keeps raising
                // this adapter's event.
                m_buttonCF.Click += OnClick;
                base.AdaptedObject = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler Click;
        protected virtual void FireClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            FireClick();
        }

        #region IButtonAdapter Members
        event EventHandler IButtonAdapter.Click
        {
            add { Click += value; }
            remove { Click -= value; }
        }
        #endregion
    }
}
