namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;

    public partial class MarginAggregatorConverter
    {
        /// <summary>
        /// Adds the bound margins side by side into one thickness; a value that is not a
        /// thickness (not yet set) adds nothing.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var result = new Thickness(0);
            foreach (var value in values)
            {
                if (value is Thickness margin)
                {
                    result.Left += margin.Left;
                    result.Top += margin.Top;
                    result.Right += margin.Right;
                    result.Bottom += margin.Bottom;
                }
            }

            return result;
        }
    }
}
