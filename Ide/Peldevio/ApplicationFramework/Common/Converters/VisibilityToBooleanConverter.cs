using System;
using System.Windows.Data;
using System.Windows;

namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// This converter is used to map a boolean property to a visibility property.
    /// e.g. Mapping the IsVisible property of a control to the IsExpanded property of an expander control.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public partial class VisibilityToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// This converter converts one of two user defined values to the corresponding UI values.
        /// The converter parameter specifies which visibility value to convert the boolean value to: Hidden or Visible.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null source yields null, not false.
            if (value == null)
            {
                return null;
            }

            // With no parameter, or a parameter that is not a Visibility, the value is compared
            // with Visible.
            var visibilityParameter = Visibility.Visible;
            if (parameter is Visibility visibilityArg)
            {
                visibilityParameter = visibilityArg;
            }

            // The cast throws InvalidCastException if the bound value is not a Visibility.
            // Example: Hidden with parameter Hidden gives true.
            return ((Visibility)value == visibilityParameter);
        }

        /// <summary>
        /// True gives the compared visibility (the parameter, else Visible); false gives Collapsed, or
        /// Visible when the compared visibility is not Visible.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var visibilityParameter = parameter is Visibility visibilityArg ? visibilityArg : Visibility.Visible;
            if (value is bool isEqual && isEqual)
            {
                return visibilityParameter;
            }
            return visibilityParameter == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
