/*
 * Renderable control whose DrawIndicator override intentionally draws nothing.
 */
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class SymbolViewboxCF : RenderableControlCF
    {
        protected override void DrawIndicator(OffscreenGraphics g)
        {
        }
    }
}
