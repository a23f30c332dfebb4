namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converter for <see cref="CornerRadius"/> to String and back.
    /// </summary>
    /// <remarks>
    /// This class is intended for declarative binding of the corner radius to a <see cref="TextBox"/> or similar. If you need
    /// any more sophisticated control see the <see cref="System.Windows.CornerRadius"/> class.
    /// </remarks>
    public class CornerRadiusConverter : IValueConverter
    {
        /// <summary>
        /// The character that is used to split strings.
        /// </summary>
        private const char SplitChar = ',';

        /// <summary>
        /// A <see cref="CornerRadius"/> of zero.
        /// </summary>
        private static CornerRadius zeroCornerRadius = new CornerRadius(0, 0, 0, 0);

        /// <summary>
        /// Converts from <see cref="CornerRadius"/> to <see cref="String"/>.
        /// </summary>
        /// <param name="value">Expected to be a <see cref="CornerRadius"/>.</param>
        /// <param name="targetType">Expected typeof <see cref="String"/>.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>The result of calling <see cref="CornerRadius.ToString()"/></returns>
        protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws a NullReferenceException when the bound value is null, because there is no
            // null check before ToString.
            return value.ToString();
        }

        /// <summary>
        /// Converts from <see cref="String"/> to <see cref="CornerRadius"/>.
        /// </summary>
        /// <param name="value">Value should be the <see cref="CornerRadius.ToString()"/>.</param>
        /// <param name="targetType">Expected typeof <see cref="CornerRadius"/>.</param>
        /// <param name="parameter">ignored</param>
        /// <param name="culture">ignored</param>
        /// <returns>A <see cref="CornerRadius"/>, or null if the string cannot be parsed.</returns>
        protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // Null, non-string and empty input all come back as zero radii rather than null,
                // so clearing the text box resets the corners.
                return zeroCornerRadius;
            }

            if (value.GetType() != typeof(string))
            {
                return zeroCornerRadius;
            }

            if (string.IsNullOrEmpty(value.ToString()))
            {
                return zeroCornerRadius;
            }

            try
            {
                string text = value.ToString();

                // Expects exactly four comma-separated numbers, for example "1,2,3,4".
                string[] sizes = text.Split(SplitChar);

                // double.Parse uses the current culture here and ignores the culture parameter. A
                // string with fewer than four parts raises IndexOutOfRangeException on the next
                // line, and the catch turns it into null.
                double[] radii = sizes.Select(s => double.Parse(s)).ToArray();
                return new CornerRadius(radii[0], radii[1], radii[2], radii[3]);
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The explicit interface members forward to the protected virtual methods so that
        /// subclasses can override the conversion.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
