namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    using System;
    using System.Windows.Data;

    /// <summary>
    /// Converter that converts a Boolean that indicates whether a border is used to a Margin.
    /// </summary>
    internal class UseBorderToMarginConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified Boolean that indicates whether a border is used
        /// to a Margin.
        /// </summary>
        /// <param name="value">Boolean that indicates whether a border is used.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Thickness (Margin) of 9 on every side if a border is used;
        /// otherwise a zero thickness.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or any non-Boolean value counts as no border, so an unset binding source
            // gives a zero margin instead of throwing on the cast.
            bool useBorder = value is Boolean ? (bool)value : false;
            // The 9-unit margin applies only when the border is on. With it off, the content fills
            // the whole control.
            return (useBorder ? new System.Windows.Thickness(9.0, 9.0, 9.0, 9.0) : new System.Windows.Thickness(0, 0, 0, 0));
        }

        /// <summary>
        /// Does not do anything because this converter is never used for two-way binding.
        /// </summary>
        /// <param name="value">Not used.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Binding.DoNothing.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning Binding.DoNothing leaves the source untouched if a binding is ever made
            // two-way by mistake.
            return Binding.DoNothing;
        }
    }
}
