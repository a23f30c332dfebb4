using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter.NativeWrappers
{
    /// <summary>
    /// The Windows CE (coredll) GDI, memory and network calls of the panel's printer wrapper.
    /// </summary>
    public static class NativeGdiCE
    {
        private const string CoreDll = "coredll.dll";

        /// <summary>
        /// Raster operation: copies the source rectangle.
        /// </summary>
        public const uint SRCCOPY = 0x00CC0020;

        /// <summary>
        /// Updates the user profile when a network connection is cancelled.
        /// </summary>
        public const uint CONNECT_UPDATE_PROFILE = 0x00000001;

        [DllImport(CoreDll, CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateDC(string driver, string device, string output, ref DevMode devMode);

        [DllImport(CoreDll)]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport(CoreDll)]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport(CoreDll)]
        public static extern bool DeleteObject(IntPtr handleObject);

        [DllImport(CoreDll)]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr handleObject);

        [DllImport(CoreDll)]
        public static extern int GetDeviceCaps(IntPtr hdc, int index);

        [DllImport(CoreDll)]
        public static extern int StartDoc(IntPtr hdc, ref DocInfo docInfo);

        [DllImport(CoreDll)]
        public static extern int EndDoc(IntPtr hdc);

        [DllImport(CoreDll)]
        public static extern int StartPage(IntPtr hdc);

        [DllImport(CoreDll)]
        public static extern int EndPage(IntPtr hdc);

        [DllImport(CoreDll, CharSet = CharSet.Unicode)]
        public static extern bool ExtTextOut(IntPtr hdc, int x, int y, int options, IntPtr rect, string text, int length, IntPtr spacings);

        [DllImport(CoreDll, CharSet = CharSet.Unicode)]
        public static extern bool GetTextExtentExPointW(IntPtr hdc, string text, int textLength, int maxExtent, out int charFitCount, int[] alpDx, ref Size size);

        [DllImport(CoreDll)]
        public static extern bool Rectangle(IntPtr hdc, int left, int top, int right, int bottom);

        [DllImport(CoreDll)]
        public static extern int SetStretchBltMode(IntPtr hdc, uint mode);

        [DllImport(CoreDll)]
        public static extern bool StretchBlt(IntPtr hdcDestination, int leftDestination, int topDestination, int width, int height, IntPtr hdcSource, int leftSource, int topSource, int widthSource, int heightSource, uint rasterOperation);

        [DllImport(CoreDll)]
        public static extern int SetTextColor(IntPtr hdc, int colorBgr);

        [DllImport(CoreDll)]
        public static extern IntPtr CreateFontIndirect(IntPtr logFont);

        [DllImport(CoreDll)]
        public static extern IntPtr LocalAlloc(CocreGlobalFlags flags, int bytes);

        [DllImport(CoreDll)]
        public static extern IntPtr LocalFree(IntPtr memory);

        [DllImport(CoreDll, CharSet = CharSet.Unicode)]
        public static extern int WNetCancelConnection2W(string name, uint flags, bool force);

        [DllImport(CoreDll, CharSet = CharSet.Unicode)]
        public static extern int WNetAddConnection3W(IntPtr owner, ref NetResource netResource, string password, string userName, uint flags);
    }
}
