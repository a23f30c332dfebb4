/*
 * Maps an IExportModule to its SupportSeparator flag, for one-way binding to bool or bool? targets
 * only.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    [ValueConversion(typeof(IExportModule), typeof(bool))]
    public class ExportModuleToBooleanConverter : IValueConverter
    {
        protected virtual Object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other target type, such as Visibility, gets null instead of a flag.
            if (targetType != typeof(bool) && targetType != typeof(bool?))
            {
                return null;
            }

            IExportModule module = value as IExportModule;
            // A null value or a non-module object yields false.
            if (module == null)
            {
                return false;
            }

            return module.SupportSeparator;
        }

        /// <summary>
        /// Forwards to the protected virtual Convert so subclasses can change the mapping.
        /// </summary>
        System.Object System.Windows.Data.IValueConverter.Convert(System.Object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Converting back is unsupported and always throws.
        /// </summary>
        System.Object System.Windows.Data.IValueConverter.ConvertBack(System.Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw (new NotImplementedException());
        }
    }
}
