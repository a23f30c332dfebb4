namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;

    public partial class CornerRadiusDeltaConverter
    {
        /// <summary>
        /// Adds the delta given as parameter to each corner of the corner radius, corner by corner;
        /// no corner goes below zero. Without a delta the radius is handed back as it is.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var radius = (CornerRadius)value;
            double delta = parameter == null ? 0.0 : System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            return new CornerRadius(
                Math.Max(0.0, radius.TopLeft + delta),
                Math.Max(0.0, radius.TopRight + delta),
                Math.Max(0.0, radius.BottomRight + delta),
                Math.Max(0.0, radius.BottomLeft + delta));
        }
    }
}
