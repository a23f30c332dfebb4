/*
 * A screen editor surface that forwards key events, zooms in and out around a point, pans between
 * two points, and reports the current zoom and a fit-to-screen factor. It shows or hides a
 * terminal and exposes the screen size, generated XAML, its adorner, canvas and children. Elements
 * are added, removed or cleared in lists, and the canvas can be detached and later reattached.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Interfaces
{
	public interface IScreenEditor
	{
		event KeyEventHandler KeyDown;
		event KeyEventHandler KeyUp;

		void ZoomIn(Point point);

		void ZoomOut(Point point);

		double GetActualZoom();

		void PanToPosition(Point startPosition, Point position);

		double GetZoomFactorFitToSceen();

		void ShowTerminal();
		void HideTerminal();
		bool IsTerminalVisible { get; }

		double ScreenWidth { get; }
		double ScreenHeight { get; }
		/// <summary>
		/// Generates the Xaml from the current content of the ScreenEditor
		/// </summary>
		string Xaml { get; }

		Adorner EditorAdorner { get; }
		Canvas EditorCanvas { get; }

		IEnumerable<FrameworkElement> AllCanvasChildren { get; }

		void ClearElements();
		void AddElements(IList<FrameworkElement> elements);
		void RemoveElements(IList<FrameworkElement> elements);

		Canvas DetachCanvas();
		void ReattachCanvas(Canvas reattachableCanvas);
	}
}
