/*
 * Extends TimeSpanConverter so that whole numbers are read as seconds, both as int values and as
 * numeric strings. Strings that do not parse as an int, such as "00:05:00", fall back to the
 * normal TimeSpan parsing of the base class.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class IntSecondsTimeSpanTypeConverter : TimeSpanConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(int))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is int seconds)
            {
                return TimeSpan.FromSeconds(seconds);
            }

            if (value is string strValue)
            {
                // NumberStyles.Number allows a sign and group separators for the given culture.
                // With en-US, "1,200" becomes 1200 seconds, which is 20 minutes. A null culture
                // means the current culture is used.
                if (int.TryParse(strValue, NumberStyles.Number, culture, out int i))
                {
                    return TimeSpan.FromSeconds(i);
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
