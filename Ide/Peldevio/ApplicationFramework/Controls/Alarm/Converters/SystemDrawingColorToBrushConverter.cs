/*
 * Turns a System.Drawing.Color from a binding into a new WPF SolidColorBrush by way of
 * ColorConverterFX; the reverse direction is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Converters;
namespace Peldevio.ApplicationFramework.Controls.Alarm.Converters
{
    internal class SystemDrawingColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed System.Drawing.Color, because null or any other type fails
            // the unboxing cast; a new brush is created on each call.
            return new SolidColorBrush(ColorConverterFX.ConvertToFXColor((System.Drawing.Color)value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
