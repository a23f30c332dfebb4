/*
 * Holds a Start–End range of doubles paired with a value of type T, and reports changes to any of
 * the three through FirePropertyChanged. Each setter returns early when the new value equals the
 * old one, so an equal assignment raises nothing. When the value implements
 * INotifyPropertyChanged, the interval subscribes to it and reports any inner change as a change
 * of Value, detaching from the old value before storing a new one. The explicit IInterval<T>
 * members go through the public properties, so interface callers get the same checks and
 * notifications.
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    using System;
    using System.ComponentModel;

    using Core.Api.Feature;
    using Core.Component.Api.ComponentModel;

    using Designer;

    using Interfaces;

    /// <summary>
    /// Represents a bindable interval with a start, an end and a value.
    /// </summary>
    /// <typeparam name="T">Type of the value. (This could be int, string, etc.)</typeparam>
    [Serializable]
    [ComponentSerializationWithoutSite]
    public class BindableIntervalCF<T> : BindableDesignerItemBase, IInterval<T>
    {
        //// ****************************************************************************
        //// Constructors and Destructors
        public const String ValuePropertyName = "Value";
        /// <summary>
        /// The constructors write these fields directly and bypass the setters, so construction
        /// raises no Start or End notifications.
        /// </summary>
        private Double m_Start;
        private Double m_End;
        private T m_Value;

        /// <summary>
        /// m_Value already starts at default(T), so the setter sees equal values and returns
        /// without subscribing or notifying.
        /// </summary>
        public BindableIntervalCF()
        {
            // the norm value for an interval will be 0-0 with a value of 0
            Value = default(T);
        }

        public BindableIntervalCF(Double start, Double end)
            : this()
        {
            m_Start = start;
            m_End = end;
        }

        /// <summary>
        /// The value goes through the setter after Start and End are stored, so a notifying value
        /// is subscribed and a Value notification is raised.
        /// </summary>
        public BindableIntervalCF(Double start, Double end, T value)
            : this(start, end)
        {
            Value = value;
        }

        //// ****************************************************************************
        //// Properties
        [PeldevioDefaultValue(0d)]
        public Double Start
        {
            get { return m_Start; }
            set
            {
                if (m_Start == value)
                {
                    return;
                }

                m_Start = value;

                FirePropertyChanged("Start");
            }
        }

        [PeldevioDefaultValue(0d)]
        public Double End
        {
            get { return m_End; }
            set
            {
                if (m_End == value)
                {
                    return;
                }

                m_End = value;

                FirePropertyChanged("End");
            }
        }

        [PeldevioBindable(PeldevioBindingDirection.TwoWay)]
        public T Value
        {
            get { return m_Value; }
            set
            {
                // Equality uses Equals on the old value. Two nulls count as equal, and a null old
                // value with a non-null new one always counts as a change.
                if (m_Value != null)
                {
                    if (m_Value.Equals(value))
                    {
                        return;
                    }
                }
                else if (value == null)
                {
                    return;
                }

                // The outgoing value must be unsubscribed first; otherwise it would keep reporting
                // its changes as Value changes after it has been replaced.
                DetachValue();

                m_Value = value;

                AttachValue();

                FirePropertyChanged("Value");
            }
        }

        private void AttachValue()
        {
            var propertyChangedInterface = m_Value as INotifyPropertyChanged;
            if (propertyChangedInterface != null)
            {
                propertyChangedInterface.PropertyChanged += ValuePropertyChangedHandler;
            }
        }

        private void DetachValue()
        {
            var propertyChangedInterface = m_Value as INotifyPropertyChanged;
            if (propertyChangedInterface != null)
            {
                propertyChangedInterface.PropertyChanged -= ValuePropertyChangedHandler;
            }
        }

        /// <summary>
        /// A property change inside the value is reported as a change of Value, whatever the
        /// property's name.
        /// </summary>
        private void ValuePropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged("Value");
        }

        //// ****************************************************************************

        double IInterval<T>.End
        {
            get { return End; }
            set { End = value; }
        }

        double IInterval<T>.Start
        {
            get { return Start; }
            set { Start = value; }
        }

        T IInterval<T>.Value
        {
            get { return Value; }
            set { Value = value; }
        }
    }
}
