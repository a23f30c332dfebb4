using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Tools.Drawing
{
    /// <summary>
    /// Service to draw 2D images.
    /// </summary>
    public class DrawingServiceCF : IDrawingServiceCF
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingServiceCF"/> class.
        /// </summary>
        public DrawingServiceCF()
        {
        }

        private void drawImageCF(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle rectangle)
        {
            graphics.DrawImage(bitmap.Bitmap, rectangle.Left, rectangle.Top, rectangle.Width,
                rectangle.Height);
        }

        private void drawImageTransparentCF(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle rectangle)
        {
            this.drawImageTransparentImplicitColorCF(graphics, bitmap, rectangle);
        }

        private void drawImageTransparentCF(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle rectangle, System.Drawing.Color transparentColor)
        {
            bitmap.Bitmap.MakeTransparent(transparentColor);
            graphics.DrawImage(bitmap.Bitmap, rectangle);
        }

        private void drawImageCF(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destRect,
            System.Drawing.Rectangle sourceRect)
        {
            graphics.DrawImage(bitmap.Bitmap, destRect, sourceRect, System.Drawing.GraphicsUnit.Pixel);
        }

        private void drawImageTransparentCF(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destRect,
            System.Drawing.Rectangle sourceRect, System.Drawing.Color transparentColor)
        {
            bitmap.Bitmap.MakeTransparent(transparentColor);
            graphics.DrawImage(bitmap.Bitmap, destRect, sourceRect, System.Drawing.GraphicsUnit.Pixel);
        }

        private void drawImageTransparentImplicitColorCF(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle rectangle)
        {
            System.Drawing.Color transparentPixel = bitmap.Bitmap.GetPixel(0, 0);
            if (transparentPixel.A >= 255)
            {
                bitmap.Bitmap.MakeTransparent(transparentPixel);
            }
            graphics.DrawImage(bitmap.Bitmap, rectangle);
        }

        private void drawImageTransparentImplicitColorCF(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destRect,
            System.Drawing.Rectangle sourceRect)
        {
            bitmap.Bitmap.MakeTransparent(bitmap.Bitmap.GetPixel(0, 0));
            graphics.DrawImage(bitmap.Bitmap, destRect, sourceRect, System.Drawing.GraphicsUnit.Pixel);
        }

        private void drawImageTransparentFirstPixelColorCF(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destRect,
            System.Drawing.Rectangle sourceRect)
        {
            this.drawImageTransparentImplicitColorCF(graphics, bitmap, destRect, sourceRect);
        }

        #region IDrawingServiceCF Members

        /// <summary>
        /// Draws an image on the specified graphics device.
        /// </summary>
        /// <param name="graphics">Graphics device</param>
        /// <param name="bitmap">image to draw.</param>
        /// <param name="rectangle">rectangle to draw.</param>
        void IDrawingServiceCF.DrawImage(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle rectangle)
        {
            this.drawImageCF(graphics, bitmap, rectangle);
        }

        /// <summary>
        /// Draws an image on the specified graphics device.
        /// Transfers all pixels with the color of the first pixel of the bitmap into transparent pixels.
        /// </summary>
        /// <param name="graphics">Graphics device</param>
        /// <param name="bitmap">image to draw.</param>
        /// <param name="rectangle">rectangle to draw.</param>
        void IDrawingServiceCF.DrawImageTransparent(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle rectangle)
        {
            this.drawImageTransparentCF(graphics, bitmap, rectangle);
        }

        void IDrawingServiceCF.DrawImageTransparent(System.Drawing.Graphics graphics,
            INativeBitmap bitmap,
            System.Drawing.Rectangle rectangle,
            System.Drawing.Color transparentColor)
        {
            drawImageTransparentCF(graphics, bitmap, rectangle, transparentColor);
        }

        /// <summary>
        /// Draws an image on the specified graphics device.
        /// </summary>
        /// <param name="graphics">Graphics device</param>
        /// <param name="bitmap">image to draw.</param>
        /// <param name="destRect">Destionation region.</param>
        /// <param name="sourceRect">Source region contains a part of the source bitmap.</param>
        void IDrawingServiceCF.DrawImage(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destRect,
            System.Drawing.Rectangle sourceRect)
        {
            this.drawImageCF(graphics, bitmap, destRect, sourceRect);
        }

        /// <summary>
        /// Draws an image on the specified graphics device.
        /// Transfers all pixels with the given transparent color into transparent pixels.
        /// </summary>
        /// <param name="graphics">Graphics device</param>
        /// <param name="bitmap">image to draw.</param>
        /// <param name="destRect">Destionation region.</param>
        /// <param name="sourceRect">Source region contains a part of the source bitmap.</param>
        void IDrawingServiceCF.DrawImageTransparent(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destRect,
            System.Drawing.Rectangle sourceRect, System.Drawing.Color transparentColor)
        {
            this.drawImageTransparentCF(graphics, bitmap, destRect, sourceRect, transparentColor);
        }

        void IDrawingServiceCF.DrawImageTransparentImplicitColor(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destRect,
            System.Drawing.Rectangle sourceRect)
        {
            this.drawImageTransparentImplicitColorCF(graphics, bitmap, destRect, sourceRect);
        }

        void IDrawingServiceCF.DrawImageTransparentFirstPixelColor(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destRect,
            System.Drawing.Rectangle sourceRect)
        {
            this.drawImageTransparentFirstPixelColorCF(graphics, bitmap, destRect, sourceRect);
        }
        #endregion
        #endregion
    }
}
