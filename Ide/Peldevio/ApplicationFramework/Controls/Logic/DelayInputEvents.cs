namespace Peldevio.ApplicationFramework.Controls.Logic
{
    using System;
    using System.Windows;

    /// <summary>
    /// This class represents possible events that can occur after mouse input delay.
    /// </summary>
    public static class DelayInputEvents
    {
        #region Constants

        private const string DelayMouseInputPropertyName = "DelayMouseInput";
        private const string DelayMouseInputPeriodPropertyName = "DelayMouseInputPeriod";

        #endregion // Constants

        #region Dependency properties

        /// <summary>
        /// Boolean (0, 1, true or false) that indicates that the mouse input will be delayed.
        /// </summary>
        public static readonly DependencyProperty DelayMouseInputProperty;

        /// <summary>
        /// How much time mouse input should be delayed.
        /// </summary>
        public static readonly DependencyProperty DelayMouseInputPeriodProperty;

        #endregion // Dependency properties

        #region Construction

        /// <summary>
        /// Initializes the static members of the <see cref="DelayInputEvents" /> class.
        /// </summary>
        static DelayInputEvents()
        {
            // Mouse input is delayed by default, because the metadata default is true.
            DelayMouseInputProperty = DependencyProperty.RegisterAttached(DelayMouseInputPropertyName, typeof(bool), typeof(DelayInputEvents), new UIPropertyMetadata(true));
            // The default period is 300, and IsValid coerces every value set on the property.
            DelayMouseInputPeriodProperty = DependencyProperty.RegisterAttached(
                DelayMouseInputPeriodPropertyName,
                typeof(int),
                typeof(DelayInputEvents),
                new UIPropertyMetadata(300, new PropertyChangedCallback(OnDelayChanged), new CoerceValueCallback(IsValid)));
        }

        #endregion // Construction

        #region Public methods

        /// <summary>
        /// Gets the <see cref="DelayMouseInputProperty" />.
        /// </summary>
        /// <param name="element">Framework element to get property from.</param>
        /// <returns>DelayMouseInput value.</returns>
        public static bool GetDelayMouseInput(FrameworkElement element)
        {
            return (bool)element.GetValue(DelayMouseInputProperty);
        }

        /// <summary>
        /// Sets the <see cref="DelayMouseInputProperty" />.
        /// </summary>
        /// <param name="element">Framework element to set property to.</param>
        /// <param name="value">DelayMouseInput value.</param>
        public static void SetDelayMouseInput(FrameworkElement element, bool value)
        {
            element.SetValue(DelayMouseInputProperty, value);
        }

        /// <summary>
        /// Gets the <see cref="DelayMouseInputPeriodProperty" />.
        /// </summary>
        /// <param name="element">Framework element to get property from.</param>
        /// <returns>DelayMouseInputPeriodProperty value.</returns>
        public static int GetDelayMouseInputPeriod(FrameworkElement element)
        {
            return (int)element.GetValue(DelayMouseInputPeriodProperty);
        }

        /// <summary>
        /// Sets the <see cref="DelayMouseInputPeriodProperty" />.
        /// </summary>
        /// <param name="element">Framework element to set property to.</param>
        /// <param name="value">DelayMouseInputPeriodProperty value.</param>
        public static void SetDelayMouseInputPeriod(FrameworkElement element, int value)
        {
            element.SetValue(DelayMouseInputPeriodProperty, value);
        }

        #endregion // Public methods

        #region Private methods

        /// <summary>
        /// Called if delay changes.
        /// </summary>
        /// <param name="source">Source of the event.</param>
        /// <param name="e">Routed event args.</param>
        private static void OnDelayChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Validates the property value.
        /// </summary>
        /// <param name="element">Object the property belongs to.</param>
        /// <param name="baseValue">Value to validate.</param>
        /// <returns>Validated value of the dependency property.</returns>
        private static object IsValid(DependencyObject element, object baseValue)
        {
            // Convert.ToInt32 throws if baseValue cannot be converted to an integer.
            int value = Convert.ToInt32(baseValue);

            // Zero is kept as it is instead of being raised to the minimum, so it stays a distinct
            // value.
            if (value == 0)
            {
                return value;
            }

            // Any other value below 72 is raised to 72. For example, 50 becomes 72 and 100 stays
            // 100. Negative values also become 72.
            return value < 72 ? 72 : value;
        }

        #endregion // Private methods
    }
}
