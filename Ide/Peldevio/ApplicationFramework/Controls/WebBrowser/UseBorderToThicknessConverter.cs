namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    using System;
    using System.Windows.Data;
    using Core.Controls.Api.Designer;

    /// <summary>
    /// Converter that converts a Boolean that indicates whether a border is used to a Thickness.
    /// </summary>
    internal class UseBorderToThicknessConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified Boolean that indicates whether a border is used
        /// to a Thickness.
        /// </summary>
        /// <param name="value">Boolean that indicates whether a border is used.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Thickness of 1 on every side if a border is used or in design mode;
        /// otherwise a zero thickness.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If a border is used, or in design mode, then show it.
            bool useBorder = value is Boolean ? (bool)value : false;
            // In design mode the 1-unit border always shows, even when the bound value is false or
            // missing. Outside design mode only a true Boolean draws it.
            return (useBorder || PeldevioDesignerProperties.IsInDesignMode ? new System.Windows.Thickness(1, 1, 1, 1) : new System.Windows.Thickness(0, 0, 0, 0));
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
            // Binding.DoNothing leaves the source property unchanged, so the border flag is never
            // written back from the view.
            return Binding.DoNothing;
        }
    }
}
