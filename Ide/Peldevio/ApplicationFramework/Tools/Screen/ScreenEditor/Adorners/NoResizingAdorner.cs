/*
 * Draws a plain frame for an element that has no resize handles, filled with the invisible brush
 * and outlined with the render pen. The frame takes the layout adapter's width and height and is
 * offset by one unit; nothing is drawn while the adapter is not valid.
 */
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    public class NoResizingAdorner : ModifyingAdorner
    {
        public NoResizingAdorner(UIElement adornedElement,
                Core.Component.Api.Design.IPeldevioDesignerHost designerHost) : base(adornedElement, designerHost)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!m_LayoutObjectAdapter.IsValid())
                return;

            var rc = new Rect(1,
                              1,
                              m_LayoutObjectAdapter.Width,
                              m_LayoutObjectAdapter.Height);
            drawingContext.DrawRectangle(m_InvisibleBrush, RenderPen, rc);
        }
    }
}
