/*
 * Declares what a chart control offers: zooming, panning and resetting the view, and show-or-hide,
 * automatic-range and explicit minimum/maximum settings for the X axis and two Y axes. It also
 * covers grid, scale, legend and header display, colors, chart type and the list of series.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Chart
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

		/// <summary>
		/// Series has only a getter, so callers cannot replace the list; they work through the list
		/// that is returned.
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
