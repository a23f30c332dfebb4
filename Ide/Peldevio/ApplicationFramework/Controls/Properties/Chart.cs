namespace Peldevio.ApplicationFramework.Controls.Properties
{
    /// <summary>
    /// Names of the chart's dependency properties: each is the name of the CLR property it backs.
    /// </summary>
    internal static class Chart
    {
        internal const string ChartType = "ChartType";

        internal const string Header = "Header";

        internal const string IsActive = "IsActive";

        internal const string IsHeaderVisible = "IsHeaderVisible";

        internal const string IsLegendVisible = "IsLegendVisible";

        internal const string IsView3D = "IsView3D";

        internal const string IsXAxisAutomatic = "IsXAxisAutomatic";

        internal const string IsXAxisGridVisible = "IsXAxisGridVisible";

        internal const string IsXAxisVisible = "IsXAxisVisible";

        internal const string IsY1AxisAutomatic = "IsY1AxisAutomatic";

        internal const string IsY1AxisGridVisible = "IsY1AxisGridVisible";

        internal const string IsY1AxisVisible = "IsY1AxisVisible";

        internal const string IsY2AxisAutomatic = "IsY2AxisAutomatic";

        internal const string IsY2AxisGridVisible = "IsY2AxisGridVisible";

        internal const string IsY2AxisVisible = "IsY2AxisVisible";

        internal const string XAxisGridColor = "XAxisGridColor";

        internal const string XAxisMaximum = "XAxisMaximum";

        internal const string XAxisMinimum = "XAxisMinimum";

        internal const string Y1AxisGridColor = "Y1AxisGridColor";

        internal const string Y1AxisMaximum = "Y1AxisMaximum";

        internal const string Y1AxisMinimum = "Y1AxisMinimum";

        internal const string Y2AxisGridColor = "Y2AxisGridColor";

        internal const string Y2AxisMaximum = "Y2AxisMaximum";

        internal const string Y2AxisMinimum = "Y2AxisMinimum";
    }
}
