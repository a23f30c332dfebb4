/*
 * Lets script code drive an analog numeric control through a small, stable surface. The
 * AdaptedObject setter binds the adapter once to an AnalogNumericFX. The properties pass straight
 * through to that control. The four events subscribe to the control's own event only while at
 * least one script handler is attached, and re-raise it with the adapter as sender. The explicit
 * interface members route back through the public members, so interface callers share the same
 * handler lists.
 */
using System;
using System.ComponentModel;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class AnalogNumericAdapter : TextElementAdapter, IAnalogNumericAdapter, ITextBoxAdapter
    {
        /// <summary>
        /// Script handlers for GotFocus. While this is null the adapter holds no subscription on
        /// the control's GotFocus, and the event accessors keep that pairing.
        /// </summary>
        private EventHandler m_gotFocus;

        private EventHandler m_lostFocus;

        /// <summary>
        /// Script handlers for ValueChanged, kept paired with the control subscription in the same
        /// way as the focus fields.
        /// </summary>
        private EventHandler<ValueChangedEventArgs> m_valueChanged;

        private EventHandler<ValueChangedEventArgs> m_inputValueChanged;

        /// <summary>
        /// Only the setter is overridden; reading goes through the base getter.
        /// ThrowIfAdaptedObjectInitialized makes binding a one-time step. Any value that is not an
        /// AnalogNumericFX, including null, throws ArgumentException with a formatted message
        /// containing the value. Preview mouse events tunnel before the control's own handling, so
        /// OnMouseDown and OnMouseUp still run when the control marks the bubbling mouse events
        /// handled.
        /// </summary>
        public override object AdaptedObject
        {
            set
            {
                ThrowIfAdaptedObjectInitialized();
                AnalogNumericFX analogNumeric = value as AnalogNumericFX;
                if (analogNumeric == null)
                {
                    throw new ArgumentException(string.Format(global::adf.bry(38808), value));
                }

                base.AdaptedObject = analogNumeric;
                adaptedObject.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(OnMouseDown);
                adaptedObject.PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(OnMouseUp);
            }
        }

        /// <summary>
        /// Starts editing on the control. Validation errors are first set not to restart editing.
        /// ShowEditDisplay ends the call as false; the short-lived true assignment only reaches
        /// code that reacts to the assignment itself.
        /// </summary>
        public void Edit()
        {
            this.adaptedObject.SuppressRestartingEditOnValidationError = true;
            this.adaptedObject.Edit();
            this.adaptedObject.ShowEditDisplay = true;
            this.adaptedObject.ShowEditDisplay = false;
        }

        /// <summary>
        /// Typed view of AdaptedObject. It is null until the setter has run, so every member that
        /// reads it needs the control bound first, or it dereferences null.
        /// </summary>
        private AnalogNumericFX adaptedObject
        {
            get
            {
                return AdaptedObject as AnalogNumericFX;
            }
        }

        /// <summary>
        /// This and the properties down to Text forward each get and set unchanged to the control.
        /// Any range or format handling belongs to the control, not to the adapter.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public object Value
        {
            get
            {
                return adaptedObject.Value;
            }

            set
            {
                adaptedObject.Value = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public int NumberOfDecimals
        {
            get
            {
                return adaptedObject.NumberOfDecimals;
            }

            set
            {
                adaptedObject.NumberOfDecimals = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public string Prefix
        {
            get
            {
                return adaptedObject.Prefix;
            }

            set
            {
                adaptedObject.Prefix = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public string Suffix
        {
            get
            {
                return adaptedObject.Suffix;
            }

            set
            {
                adaptedObject.Suffix = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public double MinValue
        {
            get
            {
                return adaptedObject.MinValue;
            }

            set
            {
                adaptedObject.MinValue = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public double MaxValue
        {
            get
            {
                return adaptedObject.MaxValue;
            }

            set
            {
                adaptedObject.MaxValue = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text
        {
            get
            {
                return adaptedObject.Text;
            }

            set
            {
                adaptedObject.Text = value;
            }
        }

        /// <summary>
        /// Lazy subscription: the first added handler hooks the control's GotFocus, and removing
        /// the last one unhooks it. The control therefore keeps no reference to this adapter while
        /// no script listens. The control must already be bound before a handler is added or
        /// removed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler GotFocus
        {
            add
            {
                if (m_gotFocus == null)
                {
                    adaptedObject.GotFocus += AdaptedObjectGotFocus;
                }

                m_gotFocus += value;
            }

            remove
            {
                m_gotFocus -= value;
                if (m_gotFocus == null)
                {
                    adaptedObject.GotFocus -= AdaptedObjectGotFocus;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler LostFocus
        {
            add
            {
                if (m_lostFocus == null)
                {
                    adaptedObject.LostFocus += AdaptedObjectLostFocus;
                }

                m_lostFocus += value;
            }

            remove
            {
                m_lostFocus -= value;
                if (m_lostFocus == null)
                {
                    adaptedObject.LostFocus -= AdaptedObjectLostFocus;
                }
            }
        }

        /// <summary>
        /// Same lazy pattern as GotFocus. The control raises RoutedPropertyChangedEventArgs, and
        /// AdaptedObject_ValueChanged converts that before script handlers see it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add
            {
                if (this.m_valueChanged == null)
                {
                    adaptedObject.ValueChanged += AdaptedObject_ValueChanged;
                }

                this.m_valueChanged += value;
            }

            remove
            {
                this.m_valueChanged -= value;
                if (this.m_valueChanged == null)
                {
                    adaptedObject.ValueChanged -= AdaptedObject_ValueChanged;
                }
            }
        }

        /// <summary>
        /// Separate handler list and control subscription from ValueChanged, so listening to one
        /// never hooks the other.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler<ValueChangedEventArgs> InputValueChanged
        {
            add
            {
                if (this.m_inputValueChanged == null)
                {
                    adaptedObject.InputValueChanged += AdaptedObject_InputValueChanged;
                }

                this.m_inputValueChanged += value;
            }

            remove
            {
                this.m_inputValueChanged -= value;
                if (this.m_inputValueChanged == null)
                {
                    adaptedObject.InputValueChanged -= AdaptedObject_InputValueChanged;
                }
            }
        }

        /// <summary>
        /// Only e.NewValue is carried into ValueChangedEventArgs. The old value is dropped, and the
        /// adapter, not the control, becomes the sender.
        /// </summary>
        private void FireNumericValueChanged(System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.m_valueChanged != null)
            {
                this.m_valueChanged(this, new ValueChangedEventArgs(e.NewValue));
            }
        }

        private void AdaptedObject_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            FireNumericValueChanged(e);
        }

        private void FireNumericInputValueChanged(System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.m_inputValueChanged != null)
            {
                this.m_inputValueChanged(this, new ValueChangedEventArgs(e.NewValue));
            }
        }

        private void AdaptedObject_InputValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            FireNumericInputValueChanged(e);
        }

        /// <summary>
        /// Virtual so a subclass can alter how focus is reported. The routed event data is replaced
        /// by EventArgs.Empty.
        /// </summary>
        protected virtual void FireGotFocus()
        {
            if (this.m_gotFocus != null)
            {
                this.m_gotFocus(this, System.EventArgs.Empty);
            }
        }

        protected virtual void FireLostFocus()
        {
            if (this.m_lostFocus != null)
            {
                this.m_lostFocus(this, System.EventArgs.Empty);
            }
        }

        private void AdaptedObjectGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            FireGotFocus();
        }

        private void AdaptedObjectLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            FireLostFocus();
        }

        /// <summary>
        /// The interface members below call the public members, so interface callers get the same
        /// control access and the same lazy event subscription.
        /// </summary>
        object IAnalogNumericAdapter.Value
        {
            get
            {
                return Value;
            }

            set
            {
                Value = value;
            }
        }

        int IAnalogNumericAdapter.NumberOfDecimals
        {
            get
            {
                return NumberOfDecimals;
            }

            set
            {
                NumberOfDecimals = value;
            }
        }

        string IAnalogNumericAdapter.Prefix
        {
            get
            {
                return Prefix;
            }

            set
            {
                Prefix = value;
            }
        }

        string IAnalogNumericAdapter.Suffix
        {
            get
            {
                return Suffix;
            }

            set
            {
                Suffix = value;
            }
        }

        string ITextBoxAdapter.Text
        {
            get
            {
                return Text;
            }

            set
            {
                Text = value;
            }
        }

        /// <summary>
        /// Adding through the public GotFocus keeps one handler list. A handler added via the
        /// interface and one added directly count alike toward unhooking the control.
        /// </summary>
        event EventHandler ITextBoxAdapter.GotFocus
        {
            add
            {
                GotFocus += value;
            }

            remove
            {
                GotFocus -= value;
            }
        }

        event EventHandler ITextBoxAdapter.LostFocus
        {
            add
            {
                LostFocus += value;
            }

            remove
            {
                LostFocus -= value;
            }
        }

        event EventHandler<ValueChangedEventArgs> IAnalogNumericAdapter.ValueChanged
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
