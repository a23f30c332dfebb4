using System.Drawing;
using System.Drawing.Imaging;

namespace Peldevio.ApplicationFramework.Controls.Extensions
{
  /// <summary>
  /// Extension class for the <see cref="Graphics"/> class, that adds methods for transparent drawing.
  /// </summary>
  public static class DrawingExtensionsCF
  {
    #region Public Methods

    public static void DrawImage(
        this Graphics graphics, Image image, Rectangle target, Rectangle source, ImageAttributes imageAttributes)
    {
      graphics.DrawImage(
          image, target, source.X, source.Y, source.Width, source.Height, GraphicsUnit.Pixel, imageAttributes);
    }

    /// <summary>
    /// Draws a portion of a <see cref="Bitmap"/> with transparent effect 
    /// and replaces a <see cref="Bitmap"/> color in its background with transparency.
    /// </summary>
    /// <param name="graphics">Graphic object.</param>
    /// <param name="bitmap">Original <see cref="Bitmap"/>.</param>
    /// <param name="destinationRectangle">Rectangle define a destination coordinates.</param>
    /// <param name="sourceRectangle">Rectangle define a source coordinates (in the source <see cref="Bitmap"/> object)
    /// that is going to be transparent.</param>
    public static void DrawImageTransparent(
        this Graphics graphics, Bitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle)
    {
      Color color = bitmap.GetPixel(0, 0);
      graphics.DrawImageTransparent(bitmap, destinationRectangle, sourceRectangle, color);
    }

    /// <summary>
    /// Draws an entire <see cref="Bitmap"/> with transparent effect 
    /// and replaces a specified <see cref="Bitmap"/> color in its background with transparency.
    /// </summary>
    /// <param name="graphics">Graphic object.</param>
    /// <param name="bitmap">Original <see cref="Bitmap"/>.</param>
    /// <param name="destinationRectangle">Rectangle define a destination coordinates.</param>
    /// <param name="sourceRectangle">The rectangle that define a source rectangle (in the source <see cref="Bitmap"/> object)
    /// that is going to be transparent.</param>
    /// <param name="colorKey">The desired color to replace with.</param>
    public static void DrawImageTransparent(
        this Graphics graphics, Bitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Color colorKey)
    {
      using (ImageAttributes attributes = new ImageAttributes())
      {
        attributes.SetColorKey(colorKey, colorKey);
        graphics.DrawImage(bitmap, destinationRectangle, sourceRectangle, attributes);
        attributes.ClearColorKey();
      }
    }

    public static Rectangle InnerRectangle(this Image image)
    {
      return new Rectangle(0, 0, image.Width, image.Height);
    }

    #endregion

    public static void DrawRightArrow(this Graphics graphics, Rectangle rectangle, Brush brush)
    {
      var points = new Point[3];

      points[0].X = rectangle.X;
      points[1].X = rectangle.Right;
      points[2].X = rectangle.X;

      points[1].Y = (int)(rectangle.Y + (rectangle.Height / 2d));
      points[0].Y = rectangle.Y;
      points[2].Y = rectangle.Bottom;

      graphics.FillPolygon(brush, points);
    }

    public static void DrawLeftArrow(this Graphics graphics, Rectangle rectangle, Brush brush)
    {
      var points = new Point[3];

      points[0].X = rectangle.Right;
      points[1].X = rectangle.X;
      points[2].X = rectangle.Right;

      points[1].Y = (int)(rectangle.Y + (rectangle.Height / 2d));
      points[0].Y = rectangle.Y;
      points[2].Y = rectangle.Bottom;

      graphics.FillPolygon(brush, points);
    }

    public static void DrawUpArrow(this Graphics graphics, Rectangle rectangle, Brush brush)
    {
      var points = new Point[3];

      points[1].X = (int)(rectangle.X + (rectangle.Width / 2d));
      points[0].X = rectangle.X;
      points[2].X = rectangle.Right;

      points[1].Y = rectangle.Y;
      points[0].Y = rectangle.Bottom;
      points[2].Y = rectangle.Bottom;

      graphics.FillPolygon(brush, points);
    }

    public static void DrawDownArrow(this Graphics graphics, Rectangle rectangle, Brush brush)
    {
      var points = new Point[3];

      points[1].X = (int)(rectangle.X + (rectangle.Width / 2d));
      points[0].X = rectangle.X;
      points[2].X = rectangle.Right;

      points[1].Y = rectangle.Bottom;
      points[0].Y = rectangle.Y;
      points[2].Y = rectangle.Y;

      graphics.FillPolygon(brush, points);
    }
  }
}
