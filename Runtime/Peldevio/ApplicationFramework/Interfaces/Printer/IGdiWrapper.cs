using System;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces.Printer
{
    /// <summary>
    /// The graphics device calls that print a document on a printer: a document is started for a
    /// printer device, then drawn page by page on the printer's device context.
    /// </summary>
    public interface IGdiWrapper
    {
        IntPtr CreateCompatibleDeviceContext(IntPtr hdc);

        bool DeleteDeviceContext(IntPtr hdc);

        bool DeleteObject(IntPtr handleObject);

        void StartDocument(IPrinterDevice printerDevice, OrientationType overridePageOrientation);

        void EndDocument();

        void StartPage();

        void EndPage();

        bool ExtTextOut(int x, int y, int options, IntPtr rect, string str, int len, IntPtr spacings);

        bool GetTextExtentExPoint(string text, int textLength, int maxExtent, out int charFitCount, int[] alpDx, out Size extentSize);

        /// <summary>
        /// The printable area of a page in device units.
        /// </summary>
        Rectangle GetPageDimensions();

        bool Rectangle(int leftRect, int topRect, int rightRect, int bottomRect);

        IntPtr SelectObject(IntPtr handleDc, IntPtr handleGdiObj);

        /// <summary>
        /// Selects the object into the printer's device context.
        /// </summary>
        IntPtr SelectObject(IntPtr objectHandle);

        bool StretchBlt(int leftDestination, int topDestination, int width, int height, IntPtr hdcSrc, int leftSource, int topSource, int widthSrc, int heightSrc);

        int GetDeviceCaps(int index);

        void SetTextColor(int bgr);

        IntPtr CreateFontIndirect(LogFontWrapper fontWrapper);
    }
}
