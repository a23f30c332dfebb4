/*
 * Converts between typographic points, 72 to the inch, and device pixels. It uses the device's
 * vertical DPI for both directions, and the thickness conversion applies this to each side in
 * turn.
 */
using Peldevio.ApplicationFramework.Interfaces.Printer;
using StockCF = Peldevio.ApplicationFramework.Interfaces.Printer.Thickness;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public class GdiHelper
    {
        public static int PointsToPixels(IGdiWrapper gdi, float points)
        {
            int dpi = gdi.GetDeviceCaps(90); //Gdi constant for dots per inch in the y direction

            // For example, 12 points at 600 dpi gives 12 * 600 / 72 = 100 pixels, and fractions
            // are cut toward zero.
            return (int)(points * dpi / 72f);
        }

        public static DeviceDependentThickness ToDeviceDependentThickness(IGdiWrapper gdi, StockCF thickness)
        {
            int left = PointsToPixels(gdi, thickness.Left);
            int top = PointsToPixels(gdi, thickness.Top);
            int right = PointsToPixels(gdi, thickness.Right);
            int bottom = PointsToPixels(gdi, thickness.Bottom);
            return new DeviceDependentThickness(left, top, right, bottom);
        }

        public static float PixelsToPoints(IGdiWrapper gdi, int pixels)
        {
            int dpi = gdi.GetDeviceCaps(90); //Gdi constant for dots per inch in the y direction

            // The result stays a float, so converting to pixels and back can lose up to a pixel's
            // worth of points.
            return pixels * 72f / dpi;
        }
    }
}
