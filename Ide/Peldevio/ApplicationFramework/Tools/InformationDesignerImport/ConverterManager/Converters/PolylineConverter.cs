/*
 * Merges the line segments held by the converter API service into one Polyline. CheckIfPolyline
 * must run first: it fills the polyline's points from the segments and reports whether each
 * segment starts within 5 units of the previous one's end. SetAdditionalProperties then moves the
 * points so their smallest X and Y are zero. It adds the polyline to the screen, copies the stroke
 * of the first line, and positions it at the removed offset so it draws where the lines were.
 */
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Brush = System.Windows.Media.Brush;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
	public class PolylineConverter
	{
		private readonly IConverterApiService m_ConverterApiService;

		public PolylineConverter()
			: this(ServiceContainerCF.GetService<IConverterApiService>())
		{
		}

		private PolylineConverter(IConverterApiService converterApiService)
		{
			this.m_ConverterApiService = converterApiService;
		}

		public void SetAdditionalProperties(Polyline polyline)
		{
			IStrokeInfo strokeInfo = null;
			double top = 0;
			double left = 0;

			SetTopAndLeftToZero(polyline, out top, out left);
			SetPolylinePoints(polyline, top, left);
			m_ConverterApiService.AddControlToScreen(polyline);
			// The stroke comes from Lines[0], so at least one line must exist.
			strokeInfo = polyline.GetService<IAppearanceAdapterService>()
				.GetAppearanceAdapter(m_ConverterApiService.Lines[0]).DefaultStrokeInfo;
			ServiceContainerCF.GetService<IConversionHelperService>().SetStrokeAppearance(polyline, strokeInfo.Brush, strokeInfo.Thickness);
			ILayoutObjectAdapter converterLayoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(polyline);
			// Placing the polyline at the minimum corner undoes the shift made to its points.
			converterLayoutObjectAdapter.Left = left;
			converterLayoutObjectAdapter.Top = top;
			polyline.RenderTransformOrigin = new Point(0, 0);
		}

		public bool CheckIfPolyline(Polyline polyline)
		{
			var result = true;
			List<Line> graphicalLines = m_ConverterApiService.Lines;
			// With zero or one line no points are added and the result is still true.
			if (graphicalLines.Count <= 1)
			{
				return result;
			}

			//Fill the collection for Connected Lines
			polyline.Points.Add(new Point(graphicalLines[0].X1, graphicalLines[0].Y1));
			//Check if any of the Line segments differ from the Previous Line
			for (var i = 0; i < graphicalLines.Count - 1; i++)
			{
				Line line = graphicalLines[i];
				Line nextLine = graphicalLines[i + 1];
				// A gap of more than 5 units in X or Y marks the lines as disconnected.
				if (Math.Abs(line.X2 - nextLine.X1) > 5 ||
					Math.Abs(line.Y2 - nextLine.Y1) > 5)
				{
					result = false;
					break;
				}

				// Each joint uses the current line's end point, so small gaps up to 5 units are
				// closed onto that end.
				polyline.Points.Add(new Point(line.X2, line.Y2));
			}

			polyline.Points.Add(new Point(graphicalLines[graphicalLines.Count - 1].X2, graphicalLines[graphicalLines.Count - 1].Y2));
			return result;
		}

		private void SetPolylinePoints(Polyline polyline, double top, double left)
		{
			for (var i = 0; i < polyline.Points.Count; i++)
			{
				// Point is a struct, so the copy is changed and then written back into the
				// collection.
				var point = polyline.Points[i];
				point.X -= left;
				point.Y -= top;
				polyline.Points[i] = point;
			}
		}

		private void SetTopAndLeftToZero(Polyline polyline, out double top, out double left)
		{
			// Starting at MaxValue lets the first point set both minimums; with no points they
			// stay at MaxValue.
			top = double.MaxValue;
			left = double.MaxValue;
			foreach (Point point in polyline.Points)
			{
				if (point.X < left)
				{
					left = point.X;
				}

				if (point.Y < top)
				{
					top = point.Y;
				}
			}
		}
	}
}
