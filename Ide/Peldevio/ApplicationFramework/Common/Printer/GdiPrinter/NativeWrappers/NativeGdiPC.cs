using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter.NativeWrappers
{
    /// <summary>
    /// Wrapper for Win32 API for GDI32
    /// </summary>
    public class NativeGdiPC
    {
        /// <summary>
        ///Retrieves the fractional widths of the specified characters in the current physical font.
        /// </summary>
        /// <param name="deviceContext">Printer context</param>
        /// <param name="text">text WChar input string</param>
        /// <param name="textLength">Length of the input string</param>
        /// <param name="maxExtent">maximum allowed width</param>
        /// <param name="charFitCount">Number Of characters in the string that will fit in extend</param>
        /// <param name="lineFitCount">Array that receives the partial string extents</param>
        /// <param name="size">output size</param>
        /// <returns>True If the function succeeds, otherwise False</returns>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern bool GetTextExtentExPointW(IntPtr deviceContext,
                                                        [MarshalAs(UnmanagedType.LPWStr)]string text,
                                                        int textLength,
                                                        int maxExtent,
                                                        out int charFitCount,
                                                        int[] lineFitCount,
                                                        out Size size);

        /// <summary>
        /// Retrieves device-specific information about a specified device.
        /// </summary>
        /// <param name="deviceContext">DC of the printer</param>
        /// <param name="index">device-specific capability and return value</param>
        /// <returns>Requested capability value</returns>
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr deviceContext, int index);

        /// <summary>
        ///Sets the text color for the specified device context to the specified color.
        /// </summary>
        /// <param name="deviceContext">DC of the printer</param>
        /// <param name="colorBgr">color COLORREF</param>
        /// <returns>ColorRef Color of original color of pixel</returns>
        [DllImport("gdi32.dll")]
        public static extern uint SetTextColor(IntPtr deviceContext, int colorBgr);

        /// <summary>
        /// Selects an object into the device context.
        /// </summary>
        /// <param name="deviceContext">DC of the printer</param>
        /// <param name="objectHandle">objectHandle</param>
        /// <returns>Object handle of old object</returns>
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr deviceContext, IntPtr objectHandle);

        /// <summary>
        /// Creates a logical font that has the specified characteristics.
        /// The font can subsequently be selected as the current font for any device context. 
        /// </summary>
        /// <param name="font">font characteristics</param>
        /// <returns>Logical font handle Else null</returns>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr CreateFontIndirect([In, MarshalAs(UnmanagedType.LPStruct)] LogFont font);

        /// <summary>
        /// Draws a rectangle
        /// </summary>
        /// <param name="deviceContext">deviceContext</param>
        /// <param name="left">X-axis coordinate of left border of the rectangle</param>
        /// <param name="top">Y-axis coordinate of upper-right corner of the rectangle</param>
        /// <param name="right">X-axis coordinate of right border of the rectangle</param>
        /// <param name="bottom">Y-axis coordinate of bottom border of the rectangle</param>
        /// <returns>True if the function succeeds, otherwise False</returns>
        [DllImport("gdi32.dll")]
        public static extern bool Rectangle(IntPtr deviceContext, int left, int top, int right, int bottom);

        /// <summary>
        /// Creates a memory device context (DC) compatible with the specified device.
        /// </summary>
        /// <param name="deviceContext">Printer DC</param>
        /// <returns>A handle to a device context(DC) If the function succeeds. Else Null</returns>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateCompatibleDC(IntPtr deviceContext);

        /// <summary>
        /// Renders character string either using the currently selected font. Draws using current text and back ground color
        /// </summary>
        /// <param name="deviceContext">Printer DC</param>
        /// <param name="x">X co-ordinate of the String</param>
        /// <param name="y">Y co-ordinate of the String</param>
        /// <param name="options">Unused</param>
        /// <param name="rect">Unused</param>
        /// <param name="str">String to be Rendered</param>
        /// <param name="len">Length of the String</param>
        /// <param name="spacings">Unused</param>
        /// <returns>True If Success Else False</returns>
        [DllImport("gdi32.dll", EntryPoint = "ExtTextOutW", CharSet = CharSet.Unicode)]
        public static extern bool ExtTextOut(IntPtr deviceContext, int x, int y, int options, IntPtr rect, [MarshalAs(UnmanagedType.LPWStr)] string str, int len, IntPtr spacings);
        
        /// <summary>
        /// Deletes a device context DC 
        /// If The app calls DeleteDC while a region or path bracket is still open for thedevice context, 
        /// DeleteDC fails.
        /// </summary>
        /// <param name="deviceContext">DC be deleted</param>
        /// <returns>True If Success else False</returns>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr deviceContext);

        /// <summary>
        /// Deletes a logical pen, brush, font, bitmap, region, or palette, freeing all system resources associated with the object.
        /// </summary>
        /// <param name="objectHandle">Object that is to be deleted</param>
        /// <returns>True If Success else false</returns>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr objectHandle);

        /// <summary>
        /// Copies a bitmap from a source rectangle into a destination rectangle, stretching or compressing it if necessary.
        /// </summary>
        /// <param name="desinationDeviceContext">Destination device context.</param>
        /// <param name="leftOriginDestination">x-coordinate, in logical units, of the upper-left corner of the destination rectangle.</param>
        /// <param name="topOriginDestination">y-coordinate, in logical units, of the upper-left corner of the destination rectangle. </param>
        /// <param name="widthDestination">Width, in logical units, of the destination rectangle. </param>
        /// <param name="heightDestination">Height, in logical units, of the destination rectangle. </param>
        /// <param name="sourceDeviceContext">Source device context.</param>
        /// <param name="leftOriginSource">x-coordinate, in logical units, of the upper-left corner of the source rectangle. </param>
        /// <param name="topOriginSource">y-coordinate, in logical units, of the upper-left corner of the source rectangle. </param>
        /// <param name="widthSource">Width, in logical units, of the source rectangle. </param>
        /// <param name="heightSource">Height, in logical units, of the source rectangle. </param>
        /// <param name="flags">Raster operation code</param>
        /// <returns>True If success else false</returns>
        [DllImport("gdi32.dll")]
        public static extern bool StretchBlt(IntPtr desinationDeviceContext,
                                             int leftOriginDestination,
                                             int topOriginDestination,
                                             int widthDestination,
                                             int heightDestination,
                                             IntPtr sourceDeviceContext,
                                             int leftOriginSource,
                                             int topOriginSource,
                                             int widthSource,
                                             int heightSource,
                                             UInt32 flags);

        /// <summary>
        /// Set method used for better quality pictures
        /// </summary>
        /// <param name="deviceContext">PrinterDC</param>
        /// <param name="stretchModeFlags">COLORONCOLOR Only flag supported right now</param>
        /// <returns></returns>
        [DllImport("gdi32.dll")]
        public static extern int SetStretchBltMode(IntPtr deviceContext, uint stretchModeFlags);

        /// <summary>
        /// Retrieves the name of the default printer
        /// </summary>
        /// <param name="buffer">Buffer to retrieve the printer name.</param>
        /// <param name="bufferLength">Length of the buffer </param>
        /// <returns>True If the function succeeds, otherwise False</returns>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool GetDefaultPrinter(StringBuilder buffer, [In, Out] ref int bufferLength);

        /// <summary>
        /// Retrieves a handle to the specified printer.
        /// </summary>
        /// <param name="printerName">Name of the printer</param>
        /// <param name="printerHandle">Printer Handle</param>
        /// <param name="printerDefaults">Pointer to the printer defaults, may be null</param>
        /// <returns>Nonzero If the function succeeds, otherwise zero</returns>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int OpenPrinter(string printerName, [In, Out]ref IntPtr printerHandle, [In] IntPtr printerDefaults);

        /// <summary>
        /// Closesthe specified printer object And the associated resources
        /// </summary>
        /// <param name="printerHandle">Printer Handle</param>
        /// <returns>True If the function succeeds, otherwise False</returns>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int ClosePrinter(IntPtr printerHandle);

        /// <summary>
        /// Retrieves or modifies printer initialization information or displays a printer-configuration dialog box. 
        /// </summary>
        /// <param name="hwnd">handle to the window that owns the printer-configuration dialog box. If hwnd is NULL, the dialog box has no owner window.</param>
        /// <param name="hPrinter">handle to the printer object.</param>
        ///<param name="deviceName">name of the printer. This device name must match the values Win32 returns The name of an installed printer.</param>
        /// <param name="devModeOutput">output buffer of type Devmode structure that receives the initialized settings If the function succeeds. It can be NULL.</param>
        /// <param name="devModeInput">input buffer, The value of this parameter depends on the using mode.</param>
        /// <param name="fMode">mode of operation.</param>
        /// <returns>If mode is 0 the required buffer size to receive the settings.
        ///     Otherwise a positive value If the function succeeds and a negative value If it fails.
        /// </returns>
        [DllImport("winspool.drv", SetLastError = true, CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Auto, BestFitMapping = false)]
        public static extern int DocumentProperties(IntPtr hwnd,
                                                    IntPtr hPrinter,
                                                    string deviceName,
                                                    IntPtr devModeOutput,
                                                    IntPtr devModeInput,
                                                    int fMode);
        /// <summary>
        /// Creates a device context (DC) for a device using the specified name.
        /// </summary>
        /// <param name="driverName">Driver Name</param>
        /// <param name="deviceName">Name of Printed device</param>
        /// <param name="output">Ignored</param>
        /// <param name="devMode">Caracteristices of the printer</param>
        /// <returns>Device context</returns>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr CreateDC(string driverName, string deviceName, string output, IntPtr devMode);


        /// <summary>
        /// Starts a print job.
        /// </summary>
        /// <param name="deviceContext">PrinterDC</param>
        /// <param name="docInfo">Struct that contains the document name and output</param>
        /// <returns>Print job identifier If the function succeeds, otherwise zero or less</returns>
        [DllImport("gdi32.dll")]
        public static extern int StartDoc(IntPtr deviceContext, [In] ref DocInfo docInfo);

        /// <summary>
        /// Ends a print job
        /// </summary>
        /// <param name="deviceContext">PrinterDC</param>
        /// <returns>True if the function succeeds, otherwise False</returns>
        [DllImport("gdi32.dll")]
        public static extern int EndDoc(IntPtr deviceContext);

        /// <summary>
        /// Prepares the specified device for the start of a page.
        /// </summary>
        /// <param name="deviceContext">PrinterDC</param>
        /// <returns>True if the function succeeds, otherwise False</returns>
        [DllImport("gdi32.dll")]
        public static extern int StartPage(IntPtr deviceContext);

        /// <summary>
        /// Notifies the device driver that an page ends.
        /// </summary>
        /// <param name="deviceContext">PrinterDC</param>
        /// <returns>True if the function succeeds, otherwise False</returns>
        [DllImport("gdi32.dll")]
        public static extern int EndPage(IntPtr deviceContext);
    }
}
