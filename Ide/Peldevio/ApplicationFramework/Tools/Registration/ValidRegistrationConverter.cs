using System;
using System.Globalization;

namespace Peldevio.ApplicationFramework.Tools.Registration
{
    internal partial class ValidRegistrationConverter
    {
        /// <summary>
        /// True when the first value is a registration key the key validator accepts.
        /// </summary>
        protected virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var key = values != null && values.Length > 0 ? values[0] as string : null;
            return _keyValidator.IsValidKey(key);
        }
    }
}
