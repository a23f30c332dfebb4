using Peldevio.ApplicationFramework.Controls.Trend;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
    /// <summary>
    /// Converter class for the TrendTimeScale control that handles
    /// Data[0] of type double.
    /// Data[1] of type string.
    /// </summary>
    public class TrendTimeScaleValueConverter : IValueConverter
    {
        #region IValueConverter methods

        /// <summary>
        /// Converts value.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only string targets are supported, and any other target type gives null.
            if (targetType != typeof(string))
            {
                return null;
            }

            // Null or empty input gives null, while text that does not parse as a number gives an
            // empty string, so the two cases can be told apart.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }

            // The parse uses the current thread culture, because no culture is passed to TryParse.
            if (double.TryParse(value.ToString(), out var dataValue))
            {
                DateTime dataTime = TrendViewerLogic.DoubleToDateTime(dataValue);
                return GetConvertFromDateTime(parameter, dataTime);
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts back value.
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back always gives null, so the binding is one way only.
            return null;
        }

        #endregion // IValueConverter methods

        #region Private methods

        /// <summary>
        /// Gets string from date time based on the set culture and given parameter.
        /// </summary>
        /// <param name="parameter">Converter parameter.</param>
        /// <param name="dataTime">Date time to be converted..</param>
        /// <returns>Converted string.</returns>
        private object GetConvertFromDateTime(object parameter, DateTime dataTime)
        {
            string stringParameter = parameter as string;

            if (string.IsNullOrEmpty(stringParameter))
            {
                return dataTime.ToLongTimeString();
            }

            // Enum.Parse throws if the parameter is not a DateTimeDisplayFormat name, and the
            // match is case sensitive.
            var format = (DateTimeDisplayFormat)Enum.Parse(typeof(DateTimeDisplayFormat), stringParameter);
            if (format == DateTimeDisplayFormat.TimeOnly)
            {
                return dataTime.ToLongTimeString();
            }

            // Every format other than TimeOnly shows the short date followed by the long time.
            return string.Format("{0} {1}", dataTime.ToShortDateString(), dataTime.ToLongTimeString());
        }

        #endregion // Private methods
    }
}
