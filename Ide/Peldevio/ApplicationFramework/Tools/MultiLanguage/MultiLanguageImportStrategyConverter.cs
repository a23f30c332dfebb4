/*
 * Converts between a selected MultiLanguageImportStrategy and a nullable boolean, so each binding
 * that passes a different strategy as its parameter shows whether that strategy is the current
 * one. Convert yields true when the bound value equals the parameter. ConvertBack returns the
 * parameter when the value is true and null otherwise. Both return null for any other target type.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class MultiLanguageImportStrategyConverter : IValueConverter
    {
        protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool?))
            {
                return null;
            }

            var multiLanguageImportStrategy = (MultiLanguageImportStrategy)parameter;

            return (MultiLanguageImportStrategy)value == multiLanguageImportStrategy;
        }

        protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(MultiLanguageImportStrategy))
            {
                return null;
            }

            // A null value counts as false.
            if ((bool)(value ?? false))
            {
                return parameter;
            }

            return null;
        }

        #region IValueConverter Members

        /// <summary>
        /// The explicit members forward to the protected virtual methods so derived converters can
        /// override them.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(value, targetType, parameter, culture);
        }

        #endregion
    }
}
