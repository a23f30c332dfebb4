/*
 * Lets scripts read, write and watch the value of a meter control of type T. ValueChanged
 * subscribes to the control's InternalValueChanged only while at least one script handler is
 * attached. Each control notification is re-raised with the adapter as sender. The IMeterAdapter
 * event routes through the same public event, so both kinds of subscriber share one handler list.
 */
using System;
using System.ComponentModel;

using Core.Api.DataSource;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public abstract class MeterCFAdapterBase<T> : RenderableCFAdapter, IMeterAdapter, IEventAdapter
        where T : class, IValue, IInternalValue
    {
        private EventHandler<ValueChangedEventArgs> m_ValueChanged;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double Value
        {
            get { return Convert.ToDouble(((IValue)this.Adapted).Value); }
            set { ((IValue)this.Adapted).Value = value; }
        }
        private T Adapted
        {
            get { return this.AdaptedObject as T; }
        }
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add
            {
                // The control subscription is added only while the list is still null, on the
                // first handler. The control therefore holds one reference to this adapter however
                // many handlers are attached.
                if (this.m_ValueChanged == null) this.Adapted.InternalValueChanged += this.m_adapted_InternalValueChanged;
                this.m_ValueChanged += value;
            }
            remove
            {
                this.m_ValueChanged = (EventHandler<ValueChangedEventArgs>)Delegate.Remove(this.m_ValueChanged, value);
                // The control subscription is dropped once the last handler is removed. Removing a
                // handler that was never added leaves the list unchanged.
                if (this.m_ValueChanged == null) this.Adapted.InternalValueChanged -= this.m_adapted_InternalValueChanged;
            }
        }
        private void m_adapted_InternalValueChanged(object sender, ValueChangedEventArgs e)
        {
            this.FireValueChanged(e);
        }
        private void FireValueChanged(ValueChangedEventArgs e)
        {
            if (this.m_ValueChanged != null) this.m_ValueChanged(this, e);
        }
        event EventHandler<ValueChangedEventArgs> IMeterAdapter.ValueChanged
        {
            add
            {
                this.ValueChanged += value;
            }
            remove
            {
                this.ValueChanged -= value;
            }
        }
    }
}
