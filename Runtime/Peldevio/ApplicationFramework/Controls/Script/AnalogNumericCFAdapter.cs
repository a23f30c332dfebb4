/*
 * Wraps an AnalogNumeric control for scripts. Value, range, decimals, prefix, suffix and read-only
 * state pass straight through to the control, which is found by an as cast of the adapted object.
 * The two change events are relayed: the adapter hooks the control's own event only while it has
 * at least one subscriber, and re-raises it with the adapter as sender. Edit turns on the
 * control's edit display for the length of one edit call.
 */
using System;
using System.ComponentModel;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class AnalogNumericCFAdapter : TextBoxCFAdapter, IAnalogNumericAdapter
    {
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override string Text
        {
            // Overridden only to carry the Advanced browsability attribute; reading and writing go
            // to the base unchanged.
            get {return base.Text;}
            set {base.Text = value;}
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual bool IsReadOnly
        {
            get { return AnalogNumeric.ReadOnly; }
            set { AnalogNumeric.ReadOnly = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual double MinValue
        {
            get { return AnalogNumeric.MinValue; }
            set { AnalogNumeric.MinValue = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual double MaxValue
        {
            get { return AnalogNumeric.MaxValue; }
            set { AnalogNumeric.MaxValue = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public object Value
        {
            get { return AnalogNumeric.Value; }
            set { AnalogNumeric.Value = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int NumberOfDecimals
        {
            get { return AnalogNumeric.NumberOfDecimals; }
            set { AnalogNumeric.NumberOfDecimals = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Prefix
        {
            get { return AnalogNumeric.Prefix; }
            set { AnalogNumeric.Prefix = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Suffix
        {
            get { return AnalogNumeric.Suffix; }
            set { AnalogNumeric.Suffix = value; }
        }

        private AnalogNumeric AnalogNumeric
        {
            // Uses as, so a wrong-typed or missing adapted object yields null and each member that
            // uses it then throws NullReferenceException rather than InvalidCastException.
            get { return AdaptedObject as AnalogNumeric; }
        }

        /// <summary>
        /// Handlers for ValueChanged; null means none are attached and the control's
        /// InternalValueChanged is not hooked.
        /// </summary>
        private EventHandler<ValueChangedEventArgs> m_valueChanged;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add
            {
                // Hooks the control only for the first handler, so the control keeps a single
                // subscription however many scripts listen.
                if (m_valueChanged == null)
                {
                    AnalogNumeric.InternalValueChanged +=OnInternalValueChanged;
                }
                m_valueChanged += value;
            }
            remove
            {
                m_valueChanged -= value;
                // Once the last handler is gone the control subscription is removed, so the
                // control no longer holds a delegate to this adapter.
                if (m_valueChanged == null)
                {
                    AnalogNumeric.InternalValueChanged -= OnInternalValueChanged;
                }
            }
        }

        /// <summary>
        /// Same pattern as m_valueChanged, for the control's InputValueChanged.
        /// </summary>
        private EventHandler<ValueChangedEventArgs> m_inputValueChanged;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler<ValueChangedEventArgs> InputValueChanged
        {
            add
            {
                if (m_inputValueChanged == null)
                {
                    AnalogNumeric.InputValueChanged += OnInputValueChanged;
                }
                m_inputValueChanged += value;
            }
            remove
            {
                m_inputValueChanged -= value;
                if (m_inputValueChanged == null)
                {
                    AnalogNumeric.InputValueChanged -= OnInputValueChanged;
                }
            }
        }

        public void Edit()
        {
            // This flag is set but not cleared afterwards, so it stays true on the control after
            // the first Edit call.
            AnalogNumeric.SuppressRestartingEditOnValidationError = true;
            AnalogNumeric.ShowEditDisplay = true;
            AnalogNumeric.Edit();
            // Reached only if Edit returns normally; an exception leaves the edit display switched
            // on.
            AnalogNumeric.ShowEditDisplay = false;
        }

        private void OnInternalValueChanged(object sender, ValueChangedEventArgs e)
        {
            OnValueChanged(e);
        }

        /// <summary>
        /// Handler overload that receives the control's event; the one-argument overload raises the
        /// adapter's own event.
        /// </summary>
        private void OnInputValueChanged(object sender, ValueChangedEventArgs e)
        {
            OnInputValueChanged(e);
        }

        private void OnValueChanged(ValueChangedEventArgs e)
        {
            if (m_valueChanged != null)
            {
                // The control's event arguments are passed on as they are; only the sender is
                // replaced by the adapter.
                m_valueChanged(this, e);
            }
        }

        private void OnInputValueChanged(ValueChangedEventArgs e)
        {
            if (m_inputValueChanged != null)
            {
                m_inputValueChanged(this, e);
            }
        }

        #region IAnalogNumericAdapter Members
        object IAnalogNumericAdapter.Value
        {
            get { return Value; }
            set { Value = value; }
        }

        int IAnalogNumericAdapter.NumberOfDecimals
        {
            get { return NumberOfDecimals; }
            set { NumberOfDecimals = value; }
        }

        string IAnalogNumericAdapter.Prefix
        {
            get { return Prefix; }
            set { Prefix = value; }
        }

        string IAnalogNumericAdapter.Suffix
        {
            get { return Suffix; }
            set { Suffix = value; }
        }

        event EventHandler<ValueChangedEventArgs> IAnalogNumericAdapter.ValueChanged
        {
            add { ValueChanged += value; }
            remove { ValueChanged -= value; }
        }

        event EventHandler<ValueChangedEventArgs> IAnalogNumericAdapter.InputValueChanged
        {
            add { InputValueChanged += value; }
            remove { InputValueChanged -= value; }
        }
        #endregion
    }
}
