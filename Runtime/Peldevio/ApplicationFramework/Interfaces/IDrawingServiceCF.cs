using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// DrawingService Interface
    /// </summary>
    public interface IDrawingServiceCF
    {
        #region Methods

        /// <summary>
        /// The method to draw an OpenNETCF bitmap
        /// </summary>
        /// <param name = "graphics">
        /// The graphics objcet to use.
        /// </param>
        /// <param name = "bitmap">
        /// The bitmap to draw.
        /// </param>
        /// <param name = "rectangle">
        /// The area to draw it in.
        /// </param>
        void DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle);

        /// <summary>
        /// The method to draw an OpenNETCF bitmap transparently.
        /// </summary>
        /// <param name = "graphics">
        /// The graphics objcet to use.
        /// </param>
        /// <param name = "bitmap">
        /// The bitmap to draw.
        /// </param>
        /// <param name = "rectangle">
        /// The area to draw it in.
        /// </param>
        void DrawImageTransparent(Graphics graphics,
                                         INativeBitmap bitmap,
                                         Rectangle rectangle);

        /// <summary>
        /// The method to draw an OpenNETCF bitmap transparently using an alternate color key.
        /// </summary>
        /// <param name = "graphics">
        /// The graphics objcet to use.
        /// </param>
        /// <param name = "bitmap">
        /// The bitmap to draw.
        /// </param>
        /// <param name = "rectangle">
        /// The area to draw it in.
        /// </param>
        /// <param name = "transparentColor">
        /// The color to be transparent.
        /// </param>
        void DrawImageTransparent(Graphics graphics,
                                         INativeBitmap bitmap,
                                         Rectangle rectangle,
                                         Color transparentColor);

        /// <summary>
        /// The method to draw an OpenNETCF bitmap clipping the source rectangle which may be different to the destination.
        /// </summary>
        /// <param name = "graphics">
        /// The graphics objcet to use.
        /// </param>
        /// <param name = "bitmap">
        /// The bitmap to draw.
        /// </param>
        /// <param name = "destinationRectangle">
        /// The area to draw it in.
        /// </param>
        /// <param name = "sourceRectangle">
        /// The area to draw from.
        /// </param>
        void DrawImage(Graphics graphics,
                              INativeBitmap bitmap,
                              Rectangle destinationRectangle,
                              Rectangle sourceRectangle);

        /// <summary>
        /// The method to draw an OpenNETCF bitmap transparently clipping the source rectangle which may be different to the destination.
        /// </summary>
        /// <param name = "graphics">
        /// The graphics objcet to use.
        /// </param>
        /// <param name = "bitmap">
        /// The bitmap to draw.
        /// </param>
        /// <param name = "destinationRectangle">
        /// The area to draw it in.
        /// </param>
        /// <param name = "sourceRectangle">
        /// The area to draw from.
        /// </param>
        /// <param name = "transparentColor">
        /// The color to be transparent.
        /// </param>
        void DrawImageTransparent(Graphics graphics,
                                         INativeBitmap bitmap,
                                         Rectangle destinationRectangle,
                                         Rectangle sourceRectangle,
                                         Color transparentColor);

        /// <summary>
        /// The method to draw an OpenNETCF bitmap transparently clipping the
        /// source rectangle and using the color value of the source image.
        /// </summary>
        /// <param name = "graphics">
        /// The graphics objcet to use.
        /// </param>
        /// <param name = "bitmap">
        /// The bitmap to draw.
        /// </param>
        /// <param name = "destinationRectangle">
        /// The area to draw it in.
        /// </param>
        /// <param name = "sourceRectangle">
        /// The area to draw from.
        /// </param>
        void DrawImageTransparentImplicitColor(Graphics graphics,
                                                      INativeBitmap bitmap,
                                                      Rectangle destinationRectangle,
                                                      Rectangle sourceRectangle);

        /// <summary>
        /// The method to draw an OpenNETCF bitmap transparently clipping the
        /// source rectangle and using the color value of the first pixel.
        /// </summary>
        /// <param name = "graphics">
        /// The graphics objcet to use.
        /// </param>
        /// <param name = "bitmap">
        /// The bitmap to draw.
        /// </param>
        /// <param name = "destinationRectangle">
        /// The area to draw it in.
        /// </param>
        /// <param name = "sourceRectangle">
        /// The area to draw from.
        /// </param>
        void DrawImageTransparentFirstPixelColor(Graphics graphics,
                                                        INativeBitmap bitmap,
                                                        Rectangle destinationRectangle,
                                                        Rectangle sourceRectangle);
        #endregion
    }
}
