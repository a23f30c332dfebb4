namespace Peldevio.ApplicationFramework.Controls.Trend
{
    /// <summary>
    /// Property names and log texts of the trend viewer's curves.
    /// </summary>
    internal static class PeldevioApplicationFrameworkItem
    {
        public const string Control_Curve_Properties_ValueScaleMinimum = "ValueScaleMinimum";

        public const string Control_Curve_Properties_ValueScaleMaximum = "ValueScaleMaximum";

        public const string Control_Curve_NotSupportSetValueScaleMinimumDataConnection = "The data connection of ValueScaleMinimum can only be set in the designer.";

        public const string Control_Curve_NotSupportSetValueScaleMaximumDataConnection = "The data connection of ValueScaleMaximum can only be set in the designer.";

        public const string Control_Curve_TrendViewer_Trace = "Curve not drawn: it has no trend viewer, or the trend viewer is being disposed.";

        public const string TrendViewer_Error_Invalid = "Curve not drawn: the value scale maximum equals its minimum.";

        public const string TrendViewer_WorkAreaGraphics_Trace = "Curve not drawn: the trend viewer has no work area graphics.";

        public const string TrendViewer_WorkAreaBitmap_Trace = "Curve not drawn: the trend viewer has no work area bitmap.";

        /// <summary>{0}: the curve's data source name.</summary>
        public const string LogItemIsNullReceivedForCurveWithDataSourceName = "No logged data received for the curve with data source {0}.";
    }
}
