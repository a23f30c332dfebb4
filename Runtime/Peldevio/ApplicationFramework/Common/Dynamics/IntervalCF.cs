using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    /// <summary>
    /// An interval between a start and an end point that holds a value.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    [Serializable]
    [ComponentSerializationWithoutSite]
    public class IntervalCF<T> : IInterval<T>, INotifyPropertyChanged
    {
        #region Field Declarations
        public const string ValuePropertyName = "Value";

        /// <summary>
        /// Gets the inclusive start point of the interval.
        /// </summary>
        /// <value></value>
        [PeldevioDefaultValue(0.0)]
        public double Start
        {
            get { return m_Start; }
            set
            {
                if (m_Start == value)
                {
                    return;
                }
                m_Start = value;
                NotifyPropertyChanged("Start");
            }
        }
        private double m_Start;

        /// <summary>
        /// Gets the exclusive end point of the interval.
        /// </summary>
        /// <value></value>
        [PeldevioDefaultValue(0.0)]
        public double End
        {
            get { return m_End; }
            set
            {
                if (m_End == value)
                {
                    return;
                }
                m_End = value;
                NotifyPropertyChanged("End");
            }
        }
        private double m_End;

        /// <summary>
        /// The value property
        /// </summary>
        /// <value></value>
        public T Value
        {
            get { return m_Value; }
            set
            {
                if (m_Value != null)
                {
                    if (m_Value.Equals(value)) return;
                    
                }
                if (m_Value == null && value == null) return;
                
                UnsubscribeValue();
                m_Value = value;
                SubscribeValue();
                NotifyPropertyChanged("Value");
            }
        }
        private T m_Value;
        #endregion

        #region Events
        private PropertyChangedEventHandler m_PropertyChanged;

        /// <summary>
        /// Occurs when the value property or any of its subproperties changes.
        /// The message from the property is "Value".
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged
        {
            add { m_PropertyChanged += value; }
            remove { m_PropertyChanged -= value; }
        }
        #endregion

        #region ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="IntervalCF&lt;T&gt;"/> class.
        /// </summary>
        public IntervalCF()
        {
            this.Value = default(T);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntervalCF&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="start">The start of the interval.</param>
        /// <param name="end">The end of the interval.</param>
        public IntervalCF(double start, double end)
            : this()
        {
            m_Start = start;
            m_End = end;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntervalCF&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="start">The start of the interval.</param>
        /// <param name="end">The end of the interval.</param>
        /// <param name="value">The value of the interval.</param>
        public IntervalCF(double start, double end, T value)
            : this(start, end)
        {
            Value = value;
        }
        #endregion

        private void SubscribeValue()
        {
            INotifyPropertyChanged notifier = m_Value as INotifyPropertyChanged;

            if (notifier == null) return;

            notifier.PropertyChanged += new PropertyChangedEventHandler(OnValuePropertyChanged);
        }

        private void UnsubscribeValue()
        {
            INotifyPropertyChanged notifier = m_Value as INotifyPropertyChanged;

            if (notifier == null) return;

            notifier.PropertyChanged -= new PropertyChangedEventHandler(OnValuePropertyChanged);
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (m_PropertyChanged != null)
            {
                m_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Value");
        }

        #region Explicit Interface Properties
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        double IInterval<T>.End
        {
            get
            {
                return this.End;
            }
            set
            {
                this.End = value;
            }
        }

        double IInterval<T>.Start
        {
            get
            {
                return this.Start;
            }
            set
            {
                this.Start = value;
            }
        }

        T IInterval<T>.Value
        {
            get
            {
                return this.Value;
            }
            set
            {
                this.Value = value;
            }
        }
        #endregion
    }
}
