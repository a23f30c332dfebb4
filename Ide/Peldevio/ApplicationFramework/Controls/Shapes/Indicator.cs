using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Controls.Shapes
{
    /// <summary>
    /// An abstract <see cref="Control"/>-control that can be used to indicate different data-representations.
    /// </summary>
    public abstract class Indicator : ContentControl
    {

        #region Fields
        /// <summary>
        /// Dependency-Property of the value.
        /// </summary>
        public static readonly DependencyProperty ValueProperty;

        /// <summary>
        /// Dependency-Property of the minimum.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty;

        /// <summary>
        /// Dependency-Property of the maximum.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty;

        public static readonly DependencyProperty IndicatorColorProperty;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Creates a new instance of an <see cref="Indicator"/>-instance.
        /// </summary>
        public Indicator()
        {
	        // The callbacks can fire before layout, so the value is applied again once the control
	        // is loaded and has a size.
	        Loaded += OnLoaded;
        }

	    private void OnLoaded(object sender, RoutedEventArgs e)
	    {
		    ValueChanged();
	    }
        #endregion // Constructors

        #region Public properties

        /// <summary>
        /// Gets or sets the minimum value of the indicator.
        /// </summary>
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Gets or sets the maximum value of the indicator.
        /// </summary>
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Gets or sets the current value of the indicator.
        /// </summary>
        public double Value
        {
            get
            {
                // In the designer the value always reads as Minimum, so indicators show as empty
                // no matter what value is set.
                if (PeldevioDesignerProperties.IsInDesignMode)
                {
                    return (double)GetValue(MinimumProperty);
                }

                return (double)GetValue(ValueProperty);
            }
            set { SetValue(ValueProperty, value); }
        }

        public Brush IndicatorColor
        {
            get { return (Brush)GetValue(IndicatorColorProperty); }
            set { SetValue(IndicatorColorProperty, value); }
        }
        #endregion // Public properties

        #region Methods

        /// <summary>
        /// Minimum and Maximum changes go through the same path as Value changes, because each of
        /// them changes how much of the bar is filled.
        /// </summary>
        private static void OnIndicatorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = (Indicator) d;
            indicator.ValueChanged();
        }
        private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = (Indicator) d;
            indicator.ValueChanged();
        }
        #endregion // Methods

        #region Protected Methods

        /// <summary>
        /// Represents logic that is called if the value of the <see cref="Indicator"/>-control has been changed.
        /// </summary>
        protected virtual void ValueChanged()
        {
        }
	    #endregion // Protected Methods

        #region Static Constructor

        static Indicator()
        {
            var minimumMetadata = new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnIndicatorChanged);
            // Reuses the RangeBase properties with their own defaults and change callbacks, so the
            // range defaults to 0 to 8 rather than the RangeBase defaults. No coercion is added,
            // so Value is not kept inside the range and Minimum may be set above Maximum.
            MinimumProperty = RangeBase.MinimumProperty.AddOwner(typeof(Indicator), minimumMetadata);

            var maximumMetadata = new FrameworkPropertyMetadata(8.0, FrameworkPropertyMetadataOptions.AffectsRender, OnIndicatorChanged);
            MaximumProperty = RangeBase.MaximumProperty.AddOwner(typeof(Indicator), maximumMetadata);

            var valueMetadata = new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, ValueChangedCallback);
            ValueProperty = RangeBase.ValueProperty.AddOwner(typeof(Indicator), valueMetadata);

            // The colour is not part of layout or rendering invalidation; elements that bind to it
            // update through their own binding.
            const FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None;
            var metaData = new FrameworkPropertyMetadata(Brushes.Black, options);
            IndicatorColorProperty = DependencyProperty.Register("IndicatorColor", typeof(Brush), typeof(Indicator), metaData);
        }
        #endregion // Static Constructor
    }
}
