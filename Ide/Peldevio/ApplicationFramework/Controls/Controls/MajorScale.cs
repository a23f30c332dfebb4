#region Using directives

using System.Windows;

#endregion

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Major scale is rendering major ticks in the scale control
    /// </summary>
    public class MajorScale : Scale
    {
        /// <summary>
        /// The dependency property registration of the 
        /// <see cref="MajorTickCount"/> property.
        /// </summary>
        public static readonly DependencyProperty MajorTickCountProperty;

        /// <summary>
        /// The minimum allowed value for the
        /// <see cref="MajorTickCount"/> property. The value is 2.
        /// </summary>
        public const int MinValueForMajorTickCount = 2; //Minimum amount of ticks for a major scale

        /// <summary>
        /// Initializes static members of the <see cref="MajorScale"/> class.
        /// </summary>
        static MajorScale()
        {
            // Defaults to 5 major ticks. AffectsMeasure makes a count change re-measure the scale,
            // and the tick elements are rebuilt by the change callback.
            FrameworkPropertyMetadata majorTickCountMetadata =
                new FrameworkPropertyMetadata(
                5,
                FrameworkPropertyMetadataOptions.AffectsMeasure,
                OnMajorTickCountChanged,
                OnCoerceMajorTickCount);

            // The Meter and both minor panels share this property through AddOwner, so its default
            // of 5 also becomes their default.
            MajorTickCountProperty =
                DependencyProperty.Register(
                "MajorTickCount",
                typeof(int),
                typeof(MajorScale),
                majorTickCountMetadata);
        }

        /// <summary>
        /// Gets or sets a value indicating the number of major scale ticks.
        /// </summary>
        public int MajorTickCount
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
        /// Gets the total ticks count. Should be overriden by child scale to show proper tick count.
        /// </summary>
        protected override int TotalTickCount
        {
            get
            {
                // A major scale draws one tick per major count with no extras, so the total equals
                // MajorTickCount.
                return this.MajorTickCount;
            }
        }

        /// <summary>
        /// Called when the <see cref="MajorTickCount"/> dependency property
        /// is changed.
        /// </summary>
        /// <param name="d">
        /// The <see cref="DependencyObject"/> on which the property changed.
        /// </param>
        /// <param name="e">
        /// The event arguments for the <see cref="DependencyPropertyChangedEventArgs"/>
        /// </param>
        private static void OnMajorTickCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (( MajorScale )d).AddTicks();
        }

        /// <summary>
        /// Called when the <see cref="MajorTickCount"/> dependency property
        /// is coerced.
        /// </summary>
        /// <param name="d">
        /// The <see cref="DependencyObject"/> on which the property value is coerced.
        /// </param>
        /// <param name="baseValue">
        /// The value to coerce.
        /// </param>
        private static object OnCoerceMajorTickCount(DependencyObject d, object baseValue)
        {
            // Limit value for the MajorTickCount dependency property.
            if ((int)baseValue < MinValueForMajorTickCount)
            {
                // Any count below 2 becomes 2, so a scale always has both end ticks and the
                // panels' division by MajorTickCount - 1 never divides by zero.
                return MinValueForMajorTickCount;
            }
            return baseValue;
        }
    }
}
