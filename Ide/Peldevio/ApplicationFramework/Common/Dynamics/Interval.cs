using System;
using System.ComponentModel;
using System.Windows;


// ReSharper disable InconsistentNaming
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    /// <summary>
    /// Defines an interval with a start and end value as well as an associated content.
    /// </summary>
    [Serializable]
    public class Interval<T> : DependencyObject, Peldevio.ApplicationFramework.Interfaces.IInterval<T>, INotifyPropertyChanged
    {
        #region constants & Statics
        /// <summary>
        /// Dependency property for defining the interval value.
        /// </summary>
        public static readonly DependencyProperty ValueProperty;

        /// <summary>
        /// Dependency property for defining the interval start.
        /// </summary>
        public static readonly DependencyProperty StartProperty;

        /// <summary>
        /// Dependency property for defining the interval end.
        /// </summary>
        public static readonly DependencyProperty EndProperty;

        /// <summary>
        /// The property name for the Value property.
        /// </summary>
        public const string ValuePropertyName = "Value";
        #endregion

        #region constants
        private const string StartPropertyName = "Start";
        private const string EndPropertyName = "End";
        #endregion

        #region Fields

        /// <summary>
        /// Backing delegate for the protected PropertyChanged event; the explicit
        /// INotifyPropertyChanged event forwards to it, so both subscribe to the same list.
        /// </summary>
        private event PropertyChangedEventHandler m_PropertyChanged;

        #endregion

        #region PropertyChanged

        /// <summary>
        /// Occurs when a property or a dependency property changes its value.
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                m_PropertyChanged += value;
            }

            remove
            {
                m_PropertyChanged -= value;
            }
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                PropertyChanged += value;
            }

            remove
            {
                PropertyChanged -= value;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The three dependency properties are registered once per closed generic type, so
        /// Interval&lt;string&gt; and Interval&lt;BrushCF&gt; each own their own Start, Value and
        /// End properties.
        /// </summary>
        static Interval()
        {
            // Each property change callback raises PropertyChanged with the property's name, so
            // bound elements hear about edits made through SetValue as well as through the CLR
            // setters.
            var p = new FrameworkPropertyMetadata { AffectsRender = true, PropertyChangedCallback = OnStartPropertyChanged };
            StartProperty = DependencyProperty.Register(StartPropertyName,
                                                        typeof(double),
                                                        typeof(Interval<T>), p);

            p = new FrameworkPropertyMetadata { AffectsRender = true, PropertyChangedCallback = OnValuePropertyChanged };
            ValueProperty = DependencyProperty.Register(ValuePropertyName, typeof(T), typeof(Interval<T>), p);

            p = new FrameworkPropertyMetadata { AffectsRender = true, PropertyChangedCallback = OnEndPropertyChanged };
            EndProperty = DependencyProperty.Register(EndPropertyName,
                                                        typeof(double),
                                                        typeof(Interval<T>), p);
        }

        /// <summary>
        /// Creates a <see cref="Interval{T}"/> instance and initializes default values.
        /// </summary>
        public Interval()
        {
            // Setting Value here makes it a local value; Start and End keep the registered default
            // of 0.0 unless set.
            Value = default(T);
        }

        /// <summary>
        /// Creates a <see cref="Interval{T}"/> instance with interval start and end values.
        /// </summary>
        /// <param name="start">The interval start.</param>
        /// <param name="end">The interval end.</param>
        public Interval(double start, double end)
            : this()
        {
            // Start is set before End, so subscribers see a Start change first; no check keeps
            // Start at or below End.
            Start = start;
            End = end;
        }

        /// <summary>
        /// Creates a <see cref="Interval{T}"/> instance with <paramref name="start"/>,
        /// <paramref name="end"/> and a <paramref name="value"/> value.
        /// </summary>
        /// <param name="start">The interval start.</param>
        /// <param name="end">The interval end.</param>
        /// <param name="value">The interval value.</param>
        public Interval(double start, double end, T value)
            : this(start, end)
        {
            Value = value;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The start value of the interval.
        /// </summary>
        [Core.Component.Api.ComponentModel.PeldevioDefaultValue(0.0)]
        [Bindable(false)]
        public double Start
        {
            get
            {
                return (double)GetValue(StartProperty);
            }

            set
            {
                SetValue(StartProperty, value);
            }
        }

        /// <summary>
        /// The end value of the interval.
        /// </summary>
        [Core.Component.Api.ComponentModel.PeldevioDefaultValue(0.0)]
        [Bindable(false)]
        public double End
        {
            get
            {
                return (double)GetValue(EndProperty);
            }

            set
            {
                SetValue(EndProperty, value);
            }
        }

        /// <summary>
        /// The value of the interval. 
        /// </summary>
        [Bindable(BindableSupport.Yes, BindingDirection.OneWay)]
        public T Value
        {
            get
            {
                return (T)GetValue(ValueProperty);
            }

            set
            {
                SetValue(ValueProperty, value);
            }
        }
        #endregion

        #region IInterval Members
        double Peldevio.ApplicationFramework.Interfaces.IInterval<T>.End
        {
            get
            {
                return End;
            }

            set
            {
                End = value;
            }
        }

        double Peldevio.ApplicationFramework.Interfaces.IInterval<T>.Start
        {
            get
            {
                return Start;
            }

            set
            {
                Start = value;
            }
        }

        T Peldevio.ApplicationFramework.Interfaces.IInterval<T>.Value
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
        #endregion

        #region Change Notification
        /// <summary>
        /// Raised only after the dependency property system reports a real change; setting the same
        /// value again raises nothing.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (m_PropertyChanged != null)
            {
                m_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion //Change Notification

        #region Event Handlers

        private static void OnStartPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Interval<T>)d).NotifyPropertyChanged(StartPropertyName);
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Interval<T>)d).NotifyPropertyChanged(ValuePropertyName);
        }

        private static void OnEndPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Interval<T>)d).NotifyPropertyChanged(EndPropertyName);
        }
        #endregion
    }
}
