/*
 * Chooses one of three drawing calls for a native bitmap: forced transparent drawing, transparent
 * drawing with Fuchsia as the key color when the symbol service marks the symbol transparent, or a
 * plain draw.
 */
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public static class NativeBitmapExtensions
    {
        #region INativeBitmapExtensions
        public static void DrawImage(this INativeBitmap nativeBitmap, bool shouldMakeSymbolTransparent, Graphics graphics, Rectangle destinationRectangle, ISymbolServiceCF symbolService, IDrawingServiceCF drawingService)
        {
            // The caller's flag takes precedence, so the symbol service is never consulted when it
            // is set.
            if (shouldMakeSymbolTransparent)
            {
                drawingService.DrawImageTransparent(graphics, nativeBitmap, destinationRectangle);
            }
            else
            {
                if (symbolService.IsTransparent(nativeBitmap.SymbolName))
                {
                    drawingService.DrawImageTransparent(graphics, nativeBitmap, destinationRectangle, Color.Fuchsia);
                }
                else
                {
                    drawingService.DrawImage(graphics, nativeBitmap, destinationRectangle);
                }
            }
        }
        #endregion
    }
}
