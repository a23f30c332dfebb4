#region Using directives

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Controls.Shapes;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Attributes;

#endregion

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Represents a Meter
    /// </summary>
    [ScriptAdapter(typeof(MeterAdapter))]
    [DefaultProperty("Value")]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.StyleViewModel, ControlsIde", SortOrder = 5)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.DataSourceSelectorSecurityViewModel, ControlsIde", SortOrder = 6)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Meter.MeterVisibilityViewModel, ControlsIde", SortOrder = 7)]
    public class Meter : RenderableControl, Peldevio.ApplicationFramework.Interfaces.IMeter, Peldevio.ApplicationFramework.Interfaces.IFontInitialInfo
    {
        #region Public Fields

        /// <summary>
        /// Value dependency property         
        /// </summary>
        public static readonly DependencyProperty ValueProperty;

        /// <summary>
        /// Maximum dependency property.
        /// </summary>        
        public static readonly DependencyProperty MaximumProperty;

        /// <summary>
        /// Minimum dependency property.
        /// </summary>       
        public static readonly DependencyProperty MinimumProperty;

        /// <summary>
        /// Major Tick Count dependency property
        /// </summary>
        public static readonly DependencyProperty MajorTickCountProperty;

        /// <summary>
        /// Minor Tick Count dependency property
        /// </summary>
        public static readonly DependencyProperty MinorTickCountProperty;

        /// <summary>
        /// Dependency property for indicator color.
        /// </summary>
        public static readonly DependencyProperty IndicatorColorProperty;

        /// <summary>
        /// Event for handling the Value changed event.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(Meter));

        /// <summary>
        /// Dependency property for properties that should be filled by the control style: IndicatorBrush, etc.
        /// This is internal property!
        /// </summary>
        public static readonly DependencyProperty StyleSupportAppearanceProperty;

        #endregion Public Fields

        #region Static Constructor

        /// <summary>
        /// Initializes the static members of the <see cref="Meter"/> class.
        /// </summary>
        static Meter()
        {
            
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Meter), new FrameworkPropertyMetadata(typeof(Meter)));

            // The default is a double 0.0 even though the property type is object, so the Value
            // getter's cast to double works before anything is set.
            FrameworkPropertyMetadata valuePropertyMetadata =
                new FrameworkPropertyMetadata(
                0.0,
                OnValueChanged,
                OnCoerceValue);

            // Registered as object so bindings can deliver strings or other numeric types.
            // OnCoerceValue turns them into a clamped double.
            ValueProperty =
                DependencyProperty.Register(UiPropertyNames.ValuePropertyName, typeof(object), typeof(Meter), valuePropertyMetadata);

            FrameworkPropertyMetadata maximumPropertyMetadata =
            new FrameworkPropertyMetadata(
                100.0,
                FrameworkPropertyMetadataOptions.None,
                OnRangeChanged,
                OnCoerceMaximum);;
            // AddOwner shares the RangeBase property identity, so Minimum and Maximum use the
            // standard range property names and bindings with this meter's own callbacks.
            MaximumProperty = RangeBase.MaximumProperty.AddOwner(typeof(Meter), maximumPropertyMetadata);
           
            FrameworkPropertyMetadata minimumPropertyMetadata =
            new FrameworkPropertyMetadata(
                0.0,
                FrameworkPropertyMetadataOptions.None,
                OnRangeChanged,
                OnCoerceMinimum);;
            MinimumProperty = RangeBase.MinimumProperty.AddOwner(typeof(Meter), minimumPropertyMetadata);
            
            // The major tick count is clamped to 2 to 25 here, while MajorScale by itself only
            // enforces a minimum of 2. The empty change callback replaces MajorScale's tick
            // rebuild, which would fail its cast on a Meter.
            FrameworkPropertyMetadata majorTickCountPropertyMetadata =
                new FrameworkPropertyMetadata(
                MajorScale.MajorTickCountProperty.DefaultMetadata.DefaultValue,
                (d, e) => { },
                (d, baseValue) => CoerceTickCount(baseValue, 2, 25));
                
            MajorTickCountProperty =
                MajorScale.MajorTickCountProperty.AddOwner(typeof(Meter), majorTickCountPropertyMetadata);

            // The minor tick count is clamped to 0 to 4 per major interval. Zero gives a scale
            // with no minor ticks.
            FrameworkPropertyMetadata minorTickCountPropertyMetadata =
                new FrameworkPropertyMetadata(
                MinorScale.MinorTickCountProperty.DefaultMetadata.DefaultValue,
                (d, e) => { },
                (d, baseValue) => CoerceTickCount(baseValue, 0, 4));
                
            MinorTickCountProperty =
                MinorScale.MinorTickCountProperty.AddOwner(typeof(Meter), minorTickCountPropertyMetadata);

            // Defaults the indicator to a black brush for meters that set no colour.
            FrameworkPropertyMetadata indicatorPropertyMetadata =
                new FrameworkPropertyMetadata(
                Brushes.Black,
                FrameworkPropertyMetadataOptions.None);

            IndicatorColorProperty =
                Indicator.IndicatorColorProperty.AddOwner(typeof(Meter), indicatorPropertyMetadata);

            FrameworkPropertyMetadata styleSupportAppearancePropertyMetadata =
                new FrameworkPropertyMetadata(true,FrameworkPropertyMetadataOptions.AffectsMeasure);

            StyleSupportAppearanceProperty =
                DependencyProperty.Register("StyleSupportAppearance", typeof(bool), typeof(Meter), styleSupportAppearancePropertyMetadata);
        }

        #endregion Static Constructor

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Meter"/> class.
        /// </summary>
        public Meter()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets StyleSupportAppearance.
        /// </summary>
        [Browsable(false)]
        public bool StyleSupportAppearance
        {
            get
            {
                return (bool)this.GetValue(StyleSupportAppearanceProperty);
            }

            set
            {
                this.SetValue(StyleSupportAppearanceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets Meter's value.
        /// </summary>
        [DisplayName("Property_TagName")]
        public double Value
        {
            get
            {
                return (double)this.GetValue(ValueProperty);
            }

            set
            {
                this.SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating Maximum of the scale range of values.
        /// </summary>
        [DisplayName("Property_Maximum")]
        [IsBindable(BindableTargets.Variable)]
        public virtual double Maximum
        {
            get
            {
                return (double)this.GetValue(MaximumProperty);
            }
            set
            {
                this.SetValue(MaximumProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating Minimum of the scale range of values.
        /// </summary>
        [DisplayName("Property_Minimum")]
        [IsBindable(BindableTargets.Variable)]
        public virtual double Minimum
        {
            get
            {
                return (double)this.GetValue(MinimumProperty);
            }
            set
            {
                this.SetValue(MinimumProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the number of major ticks in scale.
        /// </summary>
        [IsBindable(BindableTargets.Variable)]
        [DisplayName("Property_MajorTickCount")]
        [Category("PropertyCategory_Appearance")]
        [Description("Number of major ticks in scale.")]
        public virtual int MajorTickCount
        {
            get
            {
                return (int)this.GetValue(MajorTickCountProperty);
            }
            set
            {
                this.SetValue(MajorTickCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the number of minor ticks between major ticks in scale.
        /// </summary>
        [DisplayName("Property_MinorTickCount")]
        [Category("PropertyCategory_Appearance")]
        [IsBindable(BindableTargets.Variable)]
        [Description("Number of minor ticks between major ticks in scale.")]
        public virtual int MinorTickCount
        {
            get
            {
                return (int)this.GetValue(MinorTickCountProperty);
            }
            set
            {
                this.SetValue(MinorTickCountProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the indicator color.
        /// </summary>
        [Description("Set and gets the indicator color.")]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_IndicatorColor")]
        public Brush IndicatorColor
        {
            get
            {
                return (Brush)this.GetValue(IndicatorColorProperty);
            }
            set
            {
                this.SetValue(IndicatorColorProperty, value);
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Coerce the value to a safe minimum/maximum 
        /// </summary>
        /// <param name="meter">Meter whose value should be coerced</param>
        /// <param name="value">Value to coerce</param>
        /// <returns>Coerced value</returns>
        private static double CoerceValue(Meter meter, double value)
        {
            if (value < meter.Minimum)
            {
                return meter.Minimum;
            }

            if (value > meter.Maximum)
            {
                return meter.Maximum;
            }

            return value;
        }

        /// <summary>
        /// Event handler for the range (minimum/maximum) changed event.
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEvent</param>
        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter meter = (Meter)d;
            // Re-coerces the base value of Value, so it is clamped against the new range.
            // Re-reading the bound source below also brings a bound Value within the new range.
            meter.CoerceValue(Meter.ValueProperty);
            BindingExpression bindingExpression = System.Windows.Data.BindingOperations.GetBindingExpression(d, Meter.ValueProperty);
            if (null == bindingExpression)
            {
                return;
            }

            // UpdateTarget pushes the source value through OnCoerceValue again, so a bound value
            // is clamped against the new range.
            bindingExpression.UpdateTarget();
        }

        /// <summary>
        /// Static event handler for value changed event.
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEvent</param>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Meter meter = (Meter)d;
            // Coercion can map different inputs to the same double, for example anything above
            // Maximum. This check then raises no event when the value does not change.
            if (object.Equals(e.OldValue, e.NewValue))
            {
                return;
            }

            meter.FireValueChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// Static callback method that keeps the current maximum when an initialized meter
        /// gets a maximum that is not above its minimum.
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="baseValue">base value not modified by the callback method</param>
        /// <returns>The new maximum, or the current maximum if the new one is not above the minimum</returns>
        private static object OnCoerceMaximum(DependencyObject d, object baseValue)
        {
            Meter meter = (Meter)d;
            double maximumCandidateValue = Convert.ToDouble(baseValue);
            // The check is skipped before initialization, so XAML can set Maximum and Minimum in
            // any order. Afterwards a Maximum at or below Minimum is refused and the current
            // Maximum is kept. For example, with Minimum 10, setting Maximum to 5 keeps the old
            // Maximum.
            if (meter.IsInitialized && (meter.Minimum >= maximumCandidateValue))
            {
                return meter.Maximum;
            }

            return maximumCandidateValue;
        }

        /// <summary>
        /// Static callback method that keeps the current minimum when an initialized meter
        /// gets a minimum that is not below its maximum.
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="baseValue">base value not modified by the callback method</param>
        /// <returns>The new minimum, or the current minimum if the new one is not below the maximum</returns>
        private static object OnCoerceMinimum(DependencyObject d, object baseValue)
        {
            Meter meter = (Meter)d;
            double minimumCandidateValue = Convert.ToDouble(baseValue);
            // This mirrors the Maximum rule. After initialization a Minimum at or above Maximum
            // keeps the current Minimum. Equal values are refused as well, so the range never
            // becomes empty.
            if (meter.IsInitialized && (meter.Maximum <= minimumCandidateValue))
            {
                return meter.Minimum;
            }

            return minimumCandidateValue;
        }

        /// <summary>
        /// Static helper that keeps a tick count within the given range.
        /// </summary>
        /// <param name="baseValue">base value not modified by the callback method</param>
        /// <param name="minimum">Lowest allowed tick count</param>
        /// <param name="maximum">Highest allowed tick count</param>
        /// <returns>Value that is not going beyond the given range</returns>
        private static object CoerceTickCount(object baseValue, int minimum, int maximum)
        {
            // The unboxing cast requires an int base value. A boxed value of any other type throws
            // here.
            return ((int)baseValue).Between(minimum, maximum);
        }

        /// <summary>
        /// Coerce the value to a safe minimum/maximum 
        /// </summary>
        /// <param name="d">Dependency object whose value should be coerced</param>
        /// <param name="value">Value to coerce</param>
        /// <returns>Coerced value</returns>
        private static object OnCoerceValue(DependencyObject d, object value)
        {
            string stringValue = value as string;
            double doubleValue;
            if (stringValue == null)
            {
                // A value that is not a string (a double, or another convertible type) is converted directly.
                doubleValue = Convert.ToDouble(value);
            }
            else if (!double.TryParse(stringValue, out doubleValue))
            {
                // A string that is not a valid double keeps the current Value.
                doubleValue = ((Meter)d).Value;
            }

            // The value is clamped between Minimum and Maximum. For example, with a range of 0 to
            // 100, an input of 150 gives 100 and an input of -3 gives 0.
            return CoerceValue((Meter)d, doubleValue);
        }
        #endregion Private Methods

        #region Protected Methods
        /// <summary>
        /// Raise the <see cref="ValueChangedEvent"/>
        /// </summary>
        /// <param name="oldValue">Value before the change.</param>
        /// <param name="newValue">Value after the change.</param>
        protected virtual void FireValueChanged(object oldValue, object newValue)
        {
            // The old and new values are passed as objects and arrive already coerced to doubles.
            RoutedPropertyChangedEventArgs<object> e = new RoutedPropertyChangedEventArgs<object>(oldValue, newValue);
            e.RoutedEvent = ValueChangedEvent;
            RaiseEvent(e);
        }
        #endregion Protected Methods

        #region Events
        /// <summary>
        /// Occurs when the meter value has changed.
        /// </summary>
        [MappedCFEvent("ValueChanged")]       
        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove {RemoveHandler(ValueChangedEvent, value);}
        }
        #endregion Events

        /// <summary>
        /// Gets or sets the minimum through the meter interface.
        /// </summary>
        double Peldevio.ApplicationFramework.Interfaces.IMeter.Minimum
        {
            get
            {
                return this.Minimum;
            }
            set
            {
                this.Minimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum through the meter interface.
        /// </summary>
        double Peldevio.ApplicationFramework.Interfaces.IMeter.Maximum
        {
            get
            {
                return this.Maximum;
            }
            set
            {
                this.Maximum = value;
            }
        }

        /// <summary>
        /// Gets or sets the major tick count through the meter interface.
        /// </summary>
        int Peldevio.ApplicationFramework.Interfaces.IMeter.MajorTickCount
        {
            get
            {
                return this.MajorTickCount;
            }
            set
            {
                this.MajorTickCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the minor tick count through the meter interface.
        /// </summary>
        int Peldevio.ApplicationFramework.Interfaces.IMeter.MinorTickCount
        {
            get
            {
                return this.MinorTickCount;
            }
            set
            {
                this.MinorTickCount = value;
            }
        }

        System.Windows.Media.FontFamily Peldevio.ApplicationFramework.Interfaces.IFontInitialInfo.InitialFont
        {
            get
            {
                return this.fontFamily;
            }
            set
            {
                this.fontFamily = value;
            }
        }
        private System.Windows.Media.FontFamily fontFamily;

        double Peldevio.ApplicationFramework.Interfaces.IFontInitialInfo.InitialFontSize
        {
            get
            {
                return  this.fontSize ;
            }
            set
            {
                this.fontSize  = value;
            }
        }
        private double fontSize;
    }
}
