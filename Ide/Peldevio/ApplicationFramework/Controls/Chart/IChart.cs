/*
 * Declares what a chart exposes to its adapters. This covers the series collection and its
 * indexers, visibility, colour and font settings, the axis ranges with their automatic-scaling
 * switches, and view commands for zooming, panning and resetting.
 */
namespace Peldevio.ApplicationFramework.Controls.Chart
{
    /// <summary>
    /// Defines the properties and methods of a chart.
    /// </summary>
    public interface IChart
    {
        ISeriesList Series { get; }
        ISeries this[int index] { get; }
        ISeries this[string name] { get; }
        string Header { get; set; }
        bool IsActive { get; set; }
        bool IsXAxisGridVisible { get; set; }
        bool IsY1AxisGridVisible { get; set; }
        bool IsY2AxisGridVisible { get; set; }
        bool IsScaleVisible { get; set; }
        bool IsLegendVisible { get; set; }
        bool IsHeaderVisible { get; set; }
        bool IsBold { get; set; }
        bool IsUnderline { get; set; }
        double FontSizePixels { get; set; }
        string FontName { get; set; }
        object Foreground { get; set; }
        /// <summary>
        /// Colours are typed as object, but ChartCFAdapter casts ScaleColor and the three grid
        /// colours to System.Drawing.Color, so implementations used with it must store that type.
        /// </summary>
        object ScaleColor { get; set; }
        object XAxisGridColor { get; set; }
        object Y1AxisGridColor { get; set; }
        object Y2AxisGridColor { get; set; }
        ChartType ChartType { get; set; }
        bool IsY1AxisVisible { get; set; }
        bool IsY2AxisVisible { get; set; }
        bool IsY1AxisAutomatic { get; set; }
        bool IsY2AxisAutomatic { get; set; }
        double Y1AxisMaximum { get; set; }
        double Y1AxisMinimum { get; set; }
        double Y2AxisMaximum { get; set; }
        double Y2AxisMinimum { get; set; }
        double XAxisMaximum { get; set; }
        double XAxisMinimum { get; set; }
        bool IsXAxisVisible { get; set; }
        bool IsXAxisAutomatic { get; set; }
        void ZoomIn();
        void ZoomOut();
        void ResetView();
        void PanLeft();
        void PanRight();
        void PanUp();
        void PanDown();
        void CreateSampleData();
        void UpdateLabels(ISeries series);
    }
}
