namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using Core.Api.DI.PlatformFactory;
    using Interfaces;
    using Interfaces.Printer;

    /// <summary>
    /// The GDI wrapper CE class.
    /// </summary>
    [PlatformFactory(typeof(GdiWrapperCE), typeof(IGdiWrapper))]
    [PlatformFactoryUsage(Core.Api.Platform.TargetPlatform.WindowsCE, CpuArchitecture.All)]
    public class GdiWrapperCE : IGdiWrapper
    {
        /// <summary>
        /// Represents printer device type for Peldevio.
        /// </summary>
        private const string PrinterDeviceType = "Panelprinter";

        /// <summary>
        /// Device capability index for the physical page width.
        /// </summary>
        private const int PhysicalWidth = 110;

        /// <summary>
        /// Device capability index for the physical page height.
        /// </summary>
        private const int PhysicalHeight = 111;

        /// <summary>
        /// Stretch mode used when copying bitmaps.
        /// </summary>
        private const uint HalftoneStretchMode = 4;

        /// <summary>
        /// Size in bytes of the native LOGFONT structure.
        /// </summary>
        private const int LogFontSize = 92;

        /// <summary>
        /// Offset in bytes of the face name within the native LOGFONT structure.
        /// </summary>
        private const int FaceNameOffset = 28;

        /// <summary>
        /// Represents doc info.
        /// </summary>
        private NativeWrappers.DocInfo docInfo;

        /// <summary>
        ///  Represent the handle created by Start Document.
        /// </summary>
        private IntPtr hdcGdi;

        /// <summary>
        /// Initializes a new instance of the <see cref="GdiWrapperCE"/> class.
        /// </summary>
        public GdiWrapperCE() 
        {
            this.docInfo = new NativeWrappers.DocInfo();
            this.docInfo.DataType = null;
            this.docInfo.Size = Marshal.SizeOf(this.docInfo);
            this.docInfo.Output = null;
            this.docInfo.Type = 0;
            this.docInfo.DocName = string.Empty;
        }

        /// <summary>
        /// Draws text with extended options.
        /// </summary>
        /// <param name="x">Horizontal offset in logical units of where the rectangle will be drawn.</param>
        /// <param name="y">Vertical offset in logical units of where the rectangle will be drawn.</param>
        /// <param name="options">Additional options for controlling text bahaviour.</param>
        /// <param name="rect">Reference to the RECT structure.</param>
        /// <param name="str">String that will be displayed.</param>
        /// <param name="len">Number of character in the string.</param>
        /// <param name="spacings">Array of values representing spacing between each character.</param>
        /// <returns>True if the runction succeeds; otherwise, false.</returns>
        protected virtual bool ExtTextOut(int x, int y, int options, IntPtr rect, string str, int len, IntPtr spacings)
        {
            return NativeWrappers.NativeGdiCE.ExtTextOut(this.hdcGdi, x, y, options, rect, str, len, spacings);
        }

        /// <summary>
        /// Deletes a device context.
        /// </summary>
        /// <param name="hdc">Handle to a device context.</param>
        /// <returns>True if the function succeeds; otherwise, false.</returns>
        protected virtual bool DeleteDC(IntPtr hdc)
        {
            return NativeWrappers.NativeGdiCE.DeleteDC(hdc);
        }

        /// <summary>
        /// Deletes a logical pen, brush, font, bitmap, region or palette.
        /// </summary>
        /// <param name="handleObject">Handle to a logical pen, brush, font, bitmap, region or palette.</param>
        /// <returns>True if succeeds; otherwise, false.</returns>
        protected virtual bool DeleteObject(IntPtr handleObject)
        {
            return NativeWrappers.NativeGdiCE.DeleteObject(handleObject);
        }

        /// <summary>
        /// Retrieves device specific information for the specified device.
        /// </summary>
        /// <param name="index">Index for device capability.</param>
        /// <returns>The capability value.</returns>
        protected virtual int GetDeviceCaps(int index)
        {
            return NativeWrappers.NativeGdiCE.GetDeviceCaps(this.hdcGdi, index);
        }

        /// <summary>
        /// Gets the printer's page dimensions.
        /// </summary>
        /// <returns>A <see cref="System.Drawing.Rectangle"/> that contains the page dimensions</returns>
        protected virtual Rectangle GetPageDimensions()
        {
            int width = NativeWrappers.NativeGdiCE.GetDeviceCaps(this.hdcGdi, PhysicalWidth);
            int height = NativeWrappers.NativeGdiCE.GetDeviceCaps(this.hdcGdi, PhysicalHeight);

            return new Rectangle(0, 0, width, height);
        }

        /// <summary>
        /// Retrieves the fractional widths of the characters in a specified span of text for a written font.
        /// </summary>
        /// <param name="text">Unicode string.</param>
        /// <param name="textLength">Length of the string.</param>
        /// <param name="maxExtent">Maximum width of formatted string (points).</param>
        /// <param name="charFitCount">Char(s) in the given length which fit withing maxExtent.</param>
        /// <param name="alpDx">Array of partial widths.</param>
        /// <param name="extentSize">Dimensions of the string.</param>
        /// <returns>False if any of the parameters is invalid; otherwise, true.</returns>
        protected virtual bool GetTextExtentExPoint(string text, int textLength, int maxExtent, out int charFitCount, int[] alpDx, out Size extentSize)
        {   
            NativeWrappers.Size returningSize = new NativeWrappers.Size();

            bool status = NativeWrappers.NativeGdiCE.GetTextExtentExPointW(
                 this.hdcGdi,
                 text, 
                 textLength,
                 maxExtent, 
                 out charFitCount,
                 alpDx, 
                 ref returningSize);

            extentSize = new Size(returningSize.X, returningSize.Y);

            return status;
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="leftRect">X-coordinate of bounding rectangle's upper-left corner.</param>
        /// <param name="topRect">Y-coordinate of bounding rectangle's upper-left corner.</param>
        /// <param name="rightRect">X-coordinate of bounding rectangle's lower-right corner.</param>
        /// <param name="bottomRect">Y-coordinate of bounding rectangle's lower-right corner.</param>
        /// <returns>True if the function succeeds; otherwise, false.</returns>
        protected virtual bool Rectangle(int leftRect, int topRect, int rightRect, int bottomRect)
        {
            return NativeWrappers.NativeGdiCE.Rectangle(this.hdcGdi, leftRect, topRect, rightRect, bottomRect);
        }

        /// <summary>
        /// Selects an object into the specified device context which is the part of the object to be used to draw the object.
        /// </summary>
        /// <param name="handleDC">Handle to the device context.</param>
        /// <param name="handleGdiObj">Handle to the GDI object.</param>
        /// <returns>If the selected object is not a region and the function succeeds, the return value is the handle of the object being replaced. If the selected object is a region and the function succeeds, the return value is one of the following values. If an error occurs and the selected object is not a region, the return value is NULL. Release the device context when it no longer needed.</returns>
        protected virtual IntPtr SelectObject(IntPtr handleDC, IntPtr handleGdiObj)
        {
            return NativeWrappers.NativeGdiCE.SelectObject(handleDC, handleGdiObj);
        }

        /// <summary>
        /// Copies a bitmap from a source rectangle into a destination rectangle, stretching or compressing the bitmap to fit the dimensions of the destination rectangle, if necessary.
        /// </summary>
        /// <param name="leftDestination">The x-coordinate, in logical units, of the upper-left corner of the destination rectangle.</param>
        /// <param name="topDestination">The y-coordinate, in logical units, of the upper-left corner of the destination rectangle.</param>
        /// <param name="width">The width, in logical units, of the destination rectangle.</param>
        /// <param name="height">The height, in logical units, of the destination rectangle.</param>
        /// <param name="hdcSrc">A handle to the source device context.</param>
        /// <param name="leftSource">The x-coordinate, in logical units, of the upper-left corner of the source rectangle.</param>
        /// <param name="topSource">The y-coordinate, in logical units, of the upper-left corner of the source rectangle.</param>
        /// <param name="widthSrc">The width, in logical units, of the source rectangle.</param>
        /// <param name="heightSrc">The height, in logical units, of the source rectangle.</param>
        /// <returns>True if the function succeeds; otherwise, false.</returns>
        protected virtual bool StretchBlt(int leftDestination, int topDestination, int width, int height, IntPtr hdcSrc, int leftSource, int topSource, int widthSrc, int heightSrc)
        {
            NativeWrappers.NativeGdiCE.SetStretchBltMode(this.hdcGdi, HalftoneStretchMode);
            return NativeWrappers.NativeGdiCE.StretchBlt(
                           this.hdcGdi, leftDestination, topDestination, width, height, hdcSrc, leftSource, topSource, widthSrc, heightSrc, NativeWrappers.NativeGdiCE.SRCCOPY);
        }

        /// <summary>
        /// Starts a print job.
        /// </summary>
        /// <param name="printerDevice">Represents the printer device.</param>
        /// <param name="overridePageOrientation">Represents the orientation of paper in the printer, which is either portrait or landscape.</param>
        protected virtual void StartDocument(IPrinterDevice printerDevice, OrientationType overridePageOrientation)
        {
            this.hdcGdi = this.CreateDeviceContext(printerDevice, overridePageOrientation);
            if (this.hdcGdi == IntPtr.Zero)
            {
                throw new PrintException("PrinterPreview_unableToCreateDeviceContext");
            }

            NativeWrappers.NativeGdiCE.StartDoc(this.hdcGdi, ref this.docInfo);
        }

        /// <summary>
        /// Ends the print job.
        /// </summary>
        protected virtual void EndDocument()
        {
            NativeWrappers.NativeGdiCE.EndDoc(this.hdcGdi);

            NativeWrappers.NativeGdiCE.DeleteDC(this.hdcGdi);
        }

        /// <summary>
        /// Starts new page.
        /// </summary>
        protected virtual void StartPage()
        {
            NativeWrappers.NativeGdiCE.StartPage(this.hdcGdi);
        }

        /// <summary>
        /// Ends current page.
        /// </summary>
        protected virtual void EndPage()
        {
            NativeWrappers.NativeGdiCE.EndPage(this.hdcGdi);
        }

        /// <summary>
        /// Creates a logical font that has the specified characteristics.
        /// </summary>
        /// <param name="fontWrapper">Represents wrapper class for LogFont.</param>
        /// <returns>A handle to the logical font or null if unsuccessful.</returns>
        /// <exception cref="PrintException">If unsuccessful during conversion.</exception>
        protected virtual IntPtr CreateFontIndirect(LogFontWrapper fontWrapper)
        {
            IntPtr logFontPointer = IntPtr.Zero;
            string faceName = null;

            //// handle values are set to constants because that is the format CreateFontIndirect will accept
            NativeWrappers.LogFont localFont = new NativeWrappers.LogFont();
            localFont.Height = fontWrapper.Height;
            localFont.Width = 0;
            localFont.Escapement = 0;
            localFont.Orientation = 0;
            localFont.Weight = fontWrapper.Weight;
            localFont.Italic = fontWrapper.Italic;
            localFont.Underline = fontWrapper.Underline;
            localFont.StrikeOut = fontWrapper.StrikeOut;
            localFont.CharSet = 1;
            localFont.OutPrecision = fontWrapper.OutPrecision;
            localFont.ClipPrecision = 0;
            localFont.Quality = fontWrapper.Quality;
            localFont.PitchAndFamily = fontWrapper.PitchAndFamily;
            faceName = fontWrapper.FaceName;

            if (faceName.Length > NativeWrappers.LogFont.FaceNameSize)
            {
                //// truncate font names that are longer than the max length
                faceName = faceName.Substring(0, NativeWrappers.LogFont.FaceNameSize);
            }

            //// prepare the LogFont
            logFontPointer = NativeWrappers.NativeGdiCE.LocalAlloc(NativeWrappers.CocreGlobalFlags.LMEM_ZEROINIT, LogFontSize);
            Marshal.StructureToPtr(localFont, logFontPointer, false);

            Marshal.Copy(faceName.ToCharArray(), 0, (IntPtr)((int)logFontPointer + FaceNameOffset), faceName.Length);

            //// Get the font
            IntPtr hFont = NativeWrappers.NativeGdiCE.CreateFontIndirect(logFontPointer);

            //// get the updated logFont
            Marshal.PtrToStructure(logFontPointer, localFont);

            NativeWrappers.NativeGdiCE.LocalFree(logFontPointer);

            return hFont;
        }

        /// <summary>
        /// Creates a memory device context (DC) compatible with the specified device.
        /// </summary>
        /// <param name="hdc">Handle to an existing device context.</param>
        /// <returns>The handle to a device context or null if the function fails.</returns>
        protected virtual IntPtr CreateCompatibleDC(IntPtr hdc)
        {
            return NativeWrappers.NativeGdiCE.CreateCompatibleDC(hdc);
        }

        private IntPtr CreateDeviceContext(IPrinterDevice printerDevice, OrientationType overridePageOrientation)
        {
            if (printerDevice.PrinterConnection == ConnectionType.Network)
            {
                this.SetupNetworkConnection(printerDevice);
            }

            NativeWrappers.DevMode devMode = this.PrepareDevMode(printerDevice, overridePageOrientation);

            IntPtr dcHandle = NativeWrappers.NativeGdiCE.CreateDC(
                                                    PrinterDeviceType,
                                                    this.GetPrinterDeviceName(printerDevice),
                                                    this.GetPrinterPort(printerDevice),
                                                    ref devMode);

            if (dcHandle == IntPtr.Zero)
            {
                throw new PrintException("PrinterPreview_unableToCreateDeviceContext");
            }

            return dcHandle;
        }

        private NativeWrappers.DevMode PrepareDevMode(IPrinterDevice printerDevice, OrientationType overridePageOrientation)
        {
            NativeWrappers.DevMode devMode = new NativeWrappers.DevMode();
            devMode.Size = (short)Marshal.SizeOf(devMode);
            devMode.Fields = (int)NativeWrappers.DeviceModeFieldsFlags.DM_ORIENTATION | (int)NativeWrappers.DeviceModeFieldsFlags.DM_PAPERSIZE | (int)NativeWrappers.DeviceModeFieldsFlags.DM_COPIES | (int)NativeWrappers.DeviceModeFieldsFlags.DM_PRINTQUALITY | (int)NativeWrappers.DeviceModeFieldsFlags.DM_COLOR;
            devMode.Orientation = (short)overridePageOrientation;
            devMode.PaperSize = (short)printerDevice.PaperSize;
            devMode.Color = (short)printerDevice.ColorType;
            devMode.Copies = (short)1;
            devMode.PrintQuality = (short)NativeWrappers.PrintQualityFlag.DMRES_HIGH;

            return devMode;
        }

        private string GetPrinterDeviceName(IPrinterDevice printerDevice)
        {
            if (printerDevice.Printer == PrinterType.Laser)
            {
                return "LaserPrinterDevice";
            }

            return printerDevice.Printer == PrinterType.Inkjet ? "InkjetPrinterDevice" : string.Empty;
        }

        private string GetPrinterPort(IPrinterDevice printerDevice)
        {
            if (printerDevice.PrinterConnection == ConnectionType.Port)
            {
                return "LocalPort:";
            }

            return printerDevice.PrinterConnection == ConnectionType.Network ? printerDevice.PrinterPath : string.Empty;
        }

        private void SetupNetworkConnection(IPrinterDevice printerDevice)
        {
            NativeWrappers.NativeGdiCE.WNetCancelConnection2W("LPT1:", NativeWrappers.NativeGdiCE.CONNECT_UPDATE_PROFILE, false);

            NativeWrappers.NetResource netResource = new NativeWrappers.NetResource();
            netResource.LocalName = "LPT1:";
            netResource.RemoteName = printerDevice.PrinterPath;
            netResource.Provider = null;
            netResource.Type = (uint)NativeWrappers.ConnectionType.RESOURCETYPE_PRINT;

            NativeWrappers.NativeGdiCE.WNetAddConnection3W(IntPtr.Zero, ref netResource, printerDevice.Password, printerDevice.UserName, 0);
        }

        private void SetTextColor(int bgr)
        {
            NativeWrappers.NativeGdiCE.SetTextColor(this.hdcGdi, bgr);
        }

        #region IGdiWrapper Members
        [DebuggerStepThrough]
        IntPtr IGdiWrapper.CreateCompatibleDeviceContext(IntPtr hdc)
        {
            return this.CreateCompatibleDC(hdc);
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.DeleteDeviceContext(IntPtr hdc)
        {
            return this.DeleteDC(hdc);
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.DeleteObject(IntPtr handleObject)
        {
            return this.DeleteObject(handleObject);
        }

        [DebuggerStepThrough]
        void IGdiWrapper.EndDocument()
        {
            this.EndDocument();
        }

        [DebuggerStepThrough]
        void IGdiWrapper.EndPage()
        {
            this.EndPage();
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.ExtTextOut(int x, int y, int options, IntPtr rect, string str, int len, IntPtr spacings)
        {
            return this.ExtTextOut(x, y, options, rect, str, len, spacings);
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.GetTextExtentExPoint(string text, int textLength, int maxExtent, out int charFitCount, int[] alpDx, out Size extentSize)
        {
            return this.GetTextExtentExPoint(text, textLength, maxExtent, out charFitCount, alpDx, out extentSize);
        }

        [DebuggerStepThrough]
        Rectangle IGdiWrapper.GetPageDimensions()
        {
            return this.GetPageDimensions();
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.Rectangle(int leftRect, int topRect, int rightRect, int bottomRect)
        {
            return this.Rectangle(leftRect, topRect, rightRect, bottomRect);
        }

        [DebuggerStepThrough]
        IntPtr IGdiWrapper.SelectObject(IntPtr handleDc, IntPtr handleGdiObj)
        {
            return this.SelectObject(handleDc, handleGdiObj);
        }

        [DebuggerStepThrough]
        void IGdiWrapper.StartDocument(IPrinterDevice printerDevice, OrientationType overridePageOrientation)
        {
            this.StartDocument(printerDevice, overridePageOrientation);
        }

        [DebuggerStepThrough]
        void IGdiWrapper.StartPage()
        {
            this.StartPage();
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.StretchBlt(int leftDestination, int topDestination, int width, int height, IntPtr hdcSrc, int leftSource, int topSource, int widthSrc, int heightSrc)
        {
            return this.StretchBlt(leftDestination, topDestination, width, height, hdcSrc, leftSource, topSource, widthSrc, heightSrc);
        }

        [DebuggerStepThrough]
        int IGdiWrapper.GetDeviceCaps(int index)
        {
            return this.GetDeviceCaps(index);
        }

        [DebuggerStepThrough]
        IntPtr IGdiWrapper.SelectObject(IntPtr objectHandle)
        {
            return this.SelectObject(this.hdcGdi, objectHandle);
        }

        [DebuggerStepThrough]
        void IGdiWrapper.SetTextColor(int bgr)
        {
            this.SetTextColor(bgr);
        }

        [DebuggerStepThrough]
        IntPtr IGdiWrapper.CreateFontIndirect(LogFontWrapper fontWrapper)
        {
            return this.CreateFontIndirect(fontWrapper);
        }
        #endregion
    }
}
