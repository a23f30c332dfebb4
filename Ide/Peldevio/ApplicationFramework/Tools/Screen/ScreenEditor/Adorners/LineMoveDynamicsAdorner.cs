/*
 * Adapts the move-dynamics adorner for lines by replacing only its layout step.
 */
using System.Windows;
using System.Windows.Controls;
using Core.Component.Api.Design;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
	public class LineMoveDynamicsAdorner : MoveDynamicsAdorner
	{
		public LineMoveDynamicsAdorner(UIElement adornedElement, IPeldevioDesignerHost designerHost)
			: base(adornedElement, designerHost)
		{
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// The inherited canvases are offset by 2 units, and the returned size comes from the
			// canvas's last render, not finalSize.
			DynamicsCanvas.Arrange(new Rect(2.0, 2.0, Canvas.ActualWidth, Canvas.ActualHeight));
			return Canvas.RenderSize;
		}
	}
}
