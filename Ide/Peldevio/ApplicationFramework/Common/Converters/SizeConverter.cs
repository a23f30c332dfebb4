/*
 * Converts between System.Drawing.Size and the WPF Size, turning an empty size into zero.
 */
using System.Windows;
using SizeControl = System.Drawing.Size;

namespace Peldevio.ApplicationFramework.Common.Converters
{
    public static class SizeConverter
    {
        public static Size DrawingSizeToWindowsSize(SizeControl size)
        {
            // Empty here means both width and height are zero.
            return size.IsEmpty == true 
                ? new Size(0.0, 0.0) 
                : new Size(size.Width, size.Height);
        }

        public static SizeControl WindowsSizeToDrawingSize(Size size)
        {
            // WPF Size.Empty has infinite negative dimensions, so it is mapped to 0, 0 instead of
            // being cast.
            return size.IsEmpty == true 
                ? new SizeControl(0, 0) 
                : new SizeControl((int)size.Width, (int)size.Height);
        }
    }
}
