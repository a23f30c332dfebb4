/*
 * Converts a bound value to text by parsing it as a double and looking that number up in a string
 * interval mapper. It returns an empty string whenever parsing or the lookup fails.
 */
using System;
using System.Globalization;
using Core.Controls.Api.Bindings.PropertyBinders;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    public class StringConverter : IValueConverterCF
    {
        private StringIntervalMapperCF _StringIntervalMapper;
        public StringConverter()
        {
            _StringIntervalMapper = new StringIntervalMapperCF();
        }

        public virtual StringIntervalMapperCF StringIntervalMapper
        {
            get { return _StringIntervalMapper; }
            set { _StringIntervalMapper = value; }
        }

        /// <summary>
        /// Null input, text that is not a number, and a number that no interval covers when no
        /// default is set all give an empty string; for example, "abc" fails parsing and returns
        /// empty.
        /// </summary>
        protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return String.Empty;

            double doubleValue = 0;

            try
            {
                doubleValue = Double.Parse(value.ToString());
            }
            catch (FormatException)
            {
                return String.Empty;
            }

            string outputValue;
            if (_StringIntervalMapper.GetValue(doubleValue, out outputValue))
                return outputValue;

            return String.Empty;
        }

        /// <summary>
        /// The interface call forwards to the protected virtual method so that subclasses can
        /// change the conversion.
        /// </summary>
        object IValueConverterCF.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
