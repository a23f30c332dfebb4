/*
 * Wraps a managed Bitmap as a NativeBitmap, with a SymbolInfoCF of the same size, and sets it as a
 * renderable control's background.
 */
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Extensions
{
    public static class RenderableControlExtension
    {
        public static void LoadBackgroundImage(this RenderableControlCF renderableControl, Bitmap bitmap)
        {
            // A null bitmap returns early and leaves the existing background in place.
            if (bitmap == null)
            {
                return;
            }
            ISymbolInfoCF symbol = new SymbolInfoCF(string.Empty, string.Empty, bitmap.Width, bitmap.Height, true);
            renderableControl.RenderableBackground = new NativeBitmap(string.Empty, string.Empty, bitmap.GetHbitmap(), bitmap.Width, bitmap.Height, symbol);
        }
    }
}
