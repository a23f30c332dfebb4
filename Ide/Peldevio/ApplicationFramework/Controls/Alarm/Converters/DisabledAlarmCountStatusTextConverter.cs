/*
 * Builds the status text for disabled alarms by inserting two counts into a localized template;
 * the conversion works in one direction only.
 */
using System;
using System.Text;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Resources.Texts;
namespace Peldevio.ApplicationFramework.Controls.Alarm.Converters
{
    internal class DisabledAlarmCountStatusTextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both bound values must be boxed ints at indices 0 and 1; other types, or fewer
            // values, make the cast or the indexing throw.
            return string.Format(TextsCF.AlarmItemViewer_DisabledAlarmsStatus, (int)values[0], (int)values[1]);
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
