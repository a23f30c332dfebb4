/*
 * Draws INativeBitmap images onto a GDI+ Graphics for the IDrawingServiceCF interface. Each
 * explicit interface method with a body forwards to a private _Impl method. That method builds a
 * GDI+ Image from the bitmap's GetHbitmap handle, draws it, and disposes the Image when its using
 * block ends. Transparent drawing goes through the DrawImageTransparent Graphics extension from
 * the Controls.Extensions namespace.
 */
using System.Drawing;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Drawing
{
    public class DrawingServiceFX : IDrawingServiceCF
    {
        private void DrawImage_Impl(Graphics self, INativeBitmap image, Rectangle rect)
        {
            // The Image made from the handle lives only for this one draw, so nothing is kept
            // between calls. The destination rect sets position and size, and the whole bitmap is
            // scaled into it.
            using(var gdiBitmap = System.Drawing.Image.FromHbitmap(image.GetHbitmap))
            {
                self.DrawImage(gdiBitmap, rect);
            }
        }

        private void DrawImageTransparent_Impl(Graphics self, INativeBitmap image, Rectangle rect)
        {
            using(var gdiBitmap = System.Drawing.Image.FromHbitmap(image.GetHbitmap))
            {
                // The source rectangle spans the whole bitmap, using the INativeBitmap's own Width
                // and Height. For example, a 32 by 16 image gives (0, 0, 32, 16), which the
                // extension maps onto rect.
                Rectangle srcrect = new Rectangle(0, 0, image.Width, image.Height);
                self.DrawImageTransparent(gdiBitmap, rect, srcrect);
            }
        }

        private void DrawImageTransparent_Impl(Graphics self,
                                                         INativeBitmap image,
                                                         Rectangle rect,
                                                         Color transparentColor)
        {
            using(var gdiBitmap = System.Drawing.Image.FromHbitmap(image.GetHbitmap))
            {
                Rectangle srcrect = new Rectangle(0, 0, image.Width, image.Height);
                // This works like the overload without a color, but passes transparentColor for
                // the extension to treat as see-through.
                self.DrawImageTransparent(gdiBitmap, rect, srcrect, transparentColor);
            }
        }

        void IDrawingServiceCF.DrawImage(Graphics self, INativeBitmap image, Rectangle rect)
        {
            DrawImage_Impl(self, image, rect);
        }

        void IDrawingServiceCF.DrawImageTransparent(Graphics self, INativeBitmap image, Rectangle rect)
        {
            DrawImageTransparent_Impl(self, image, rect);
        }

        void IDrawingServiceCF.DrawImageTransparent(Graphics self, INativeBitmap image, Rectangle rect, Color transparentColor)
        {
            DrawImageTransparent_Impl(self, image, rect, transparentColor);
        }

        void IDrawingServiceCF.DrawImage(Graphics self, INativeBitmap image, Rectangle rect, Rectangle imageRect)
        {
        }

        void IDrawingServiceCF.DrawImageTransparent(Graphics self, INativeBitmap image, Rectangle rect, Rectangle imageRect, Color transparentColor)
        {
        }

        void IDrawingServiceCF.DrawImageTransparentImplicitColor(Graphics self, INativeBitmap image, Rectangle rect, Rectangle imageRect)
        {
        }

        void IDrawingServiceCF.DrawImageTransparentFirstPixelColor(Graphics self, INativeBitmap image, Rectangle rect, Rectangle imageRect)
        {
        }
    }
}
