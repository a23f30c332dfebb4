/*
 * Declares the chart operations and settings an implementation exposes: view navigation, per-axis
 * visibility, scaling and ranges, grids, header, legend, colours, the series list and the chart
 * type.
 */
using System.Drawing;
using Peldevio.ApplicationFramework.Controls.Chart;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public interface IChartAdapter
    {
        bool IsActive { get; set; }
        void ZoomIn();
        void ZoomOut();
        void ResetView();
        void PanLeft();
        void PanRight();
        void PanUp();
        void PanDown();

        /// <summary>
        /// Y1 and Y2 match the YAxisTypes values, where Left is an alias of Y1.
        /// </summary>
        bool IsY1AxisVisible { get; set; }
        bool IsY2AxisVisible { get; set; }
        bool IsY1AxisAutomatic { get; set; }
        bool IsY2AxisAutomatic { get; set; }
        /// <summary>
        /// Each axis has a Minimum/Maximum pair beside its Is...AxisAutomatic flag; any link
        /// between them is left to implementations.
        /// </summary>
        double Y1AxisMaximum { get; set; }
        double Y1AxisMinimum { get; set; }
        double Y2AxisMaximum { get; set; }
        double Y2AxisMinimum { get; set; }
        double XAxisMaximum { get; set; }
        double XAxisMinimum { get; set; }
        bool IsXAxisVisible { get; set; }
        bool IsXAxisAutomatic { get; set; }

        /// <summary>
        /// Get-only, so the list instance comes from the adapter.
        /// </summary>
        ISeriesList Series { get; }

        bool IsXAxisGridVisible { get; set; }
        bool IsY1AxisGridVisible { get; set; }
        bool IsY2AxisGridVisible { get; set; }

        bool IsScaleVisible { get; set; }
        bool IsLegendVisible { get; set; }
        bool IsHeaderVisible { get; set; }

        string Header { get; set; }

        Color ScaleColor { get; set; }
        Color XAxisGridColor { get; set; }
        Color Y1AxisGridColor { get; set; }
        Color Y2AxisGridColor { get; set; }

        ChartType ChartType { get; set; }
    }
}
