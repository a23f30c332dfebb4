using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Peldevio.ApplicationFramework.Common.Printer.GdiPrinter.NativeWrappers;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
	/// <summary>
	/// Implementation of Printer functionality for PC platform. 
	/// </summary>
	[Core.Api.DI.PlatformFactory.PlatformFactoryAttribute(typeof(GdiWrapperPC), typeof(Peldevio.ApplicationFramework.Interfaces.Printer.IGdiWrapper))]
	[Core.Api.DI.PlatformFactory.PlatformFactoryUsageAttribute(Core.Api.Platform.TargetPlatform.All)]
	public class GdiWrapperPC : IGdiWrapper
	{
        /// <summary>
        /// One DocInfo is built once and passed to every StartDoc call made through this instance.
        /// </summary>
        DocInfo docInfo = new DocInfo();

        /// <summary>
        /// Output and DataType stay null and DocName stays empty, so each job is started with only
        /// the structure size filled in.
        /// </summary>
        public GdiWrapperPC()
        {
            // StartDoc reads this field as the structure size, so it must hold the marshalled size
            // of DocInfo rather than a managed size.
            docInfo.Size = Marshal.SizeOf(docInfo);
            docInfo.Output = null;
            docInfo.DocName = string.Empty;
            docInfo.DataType = null;
            docInfo.Type = 0;
        }

	    /// <summary>
		/// Gets or sets the printer device context handle. It is set when 
        /// StartDocument() method is called
		/// </summary>
        protected IntPtr PrinterDc { get; set; }

	    #region IGdiWrapper Members

        /// <summary>
        /// Create a Compatible Device Context (DC)
        /// </summary>
        /// <param name="hdc">Printing device context</param>
        /// <returns>Handle to the Compatible DC</returns>
        protected virtual IntPtr CreateCompatibleDeviceContext(IntPtr hdc)
        {
            return NativeGdiPC.CreateCompatibleDC(hdc);
        }


        /// <summary>
        /// Create a Logical Font
        /// </summary>
        /// <param name="font">Info about the Font properties</param>
        /// <returns>Handle to Font</returns>
        protected virtual IntPtr CreateFontIndirect(LogFontWrapper font)
        {
            // Every LogFontWrapper field is copied into the native LogFont, so a field added to
            // one type has to be added here as well.
            return NativeGdiPC.CreateFontIndirect(new LogFont{CharSet=font.CharSet,ClipPrecision=font.ClipPrecision,Escapement=font.Escapement,Height=font.Height,Italic=font.Italic,Orientation=font.Orientation,OutPrecision=font.OutPrecision,PitchAndFamily=font.PitchAndFamily,Quality=font.Quality,StrikeOut=font.StrikeOut,Underline=font.Underline,Weight=font.Weight,Width=font.Width,FaceName=font.FaceName});
        }


        /// <summary>
        /// Delete a Device Context
        /// </summary>
        /// <param name="deviceContext">DC to be deleted</param>
        /// <returns>True if the function succeeds, otherwise False</returns>
        protected virtual bool DeleteDeviceContext(IntPtr deviceContext)
        {
            return NativeGdiPC.DeleteDC(deviceContext);
        }

        /// <summary>
        /// Delete a handler to a object
        /// </summary>
        /// <param name="objectHandle">Handle to Object</param>
        /// <returns>True if the function succeeds, otherwise False</returns>
        protected virtual bool DeleteObject(IntPtr objectHandle)
        {
            return NativeGdiPC.DeleteObject(objectHandle);
        }


        /// <summary>
        /// Ends a print job and deletes a printing Handle
        /// </summary>
        protected virtual void EndDocument()
        {
            // EndDoc has to run while the DC still exists. The DC came from CreateDC, so DeleteDC
            // is the call that releases it.
            NativeGdiPC.EndDoc(PrinterDc);
            NativeGdiPC.DeleteDC(PrinterDc);
        }

        /// <summary>
        /// Ends a page
        /// </summary>
        protected virtual void EndPage()
        {
            NativeGdiPC.EndPage(PrinterDc);
        }

        /// <summary>
        /// Renders a character string using the currently selected font and the text and background colors.
        /// </summary>
        /// <param name="x">X-axis coordinate of starting pos</param>
        /// <param name="y">Y-axis coordinate of starting pos</param>
        /// <param name="options">Output options</param>
        /// <param name="rect">Clipping or opaquing rectangle</param>
        /// <param name="str">Text string</param>
        /// <param name="len">Length of the text string</param>
        /// <param name="spacings">Character spacings</param>
        /// <returns>True if the function succeeds, otherwise False</returns>
        protected virtual bool ExtTextOut(int x, int y, int options, IntPtr rect, string str, int len, IntPtr spacings)
        {
            return NativeGdiPC.ExtTextOut(PrinterDc, x, y, options, rect, str, len, spacings);
        }
        /// <summary>
        /// The GetDeviceCaps function retrieves device-specific information about a specified device from a printer context
        /// </summary>
        /// <param name="index">device-specific capability</param>
        /// <returns>Requested capability value</returns>
        protected virtual int GetDeviceCaps(int index)
        {
            return NativeGdiPC.GetDeviceCaps(PrinterDc, index);
        }

        /// <summary>
        /// Computes the number of glyphs that will 
        /// fit in the given space extent and the dimensions of that space. 
        /// </summary>
        /// <param name="text">A string that defines the text. The number of bytes in the string is specified by textLength. </param>
        /// <param name="textLength">Length of the pszText Array</param>
        /// <param name="maxExtent">Maximum extent that the character string may extend within in device coordinates</param>
        /// <param name="charFitCount">The number of characters in the pszText array that will fit within the extent specified by maxExtent</param>
        /// <param name="alpDx">A pointer to an Array Of INT values. 
        /// Each value specifies the logical X-axis distance between the origin 
        /// of the current character and the origin of the next character. </param>
        /// <param name="extentSize">Receives the output dimensions</param>
        /// <returns>True if the method succeeds, otherwise false</returns>
        protected virtual bool GetTextExtentExPoint(string text, int textLength, int maxExtent, out int charFitCount, int[] alpDx, out System.Drawing.Size extentSize)
        {
            Peldevio.ApplicationFramework.Common.Printer.GdiPrinter.NativeWrappers.Size size;
            bool result = NativeGdiPC.GetTextExtentExPointW(PrinterDc, text, textLength, maxExtent, out charFitCount, alpDx, out size);
            // Copies the native size into System.Drawing.Size so callers never see the interop
            // struct.
            extentSize = new System.Drawing.Size(size.X, size.Y);
            return result;
        }

        /// <summary>
        /// Retrieves the extent of the printable page.
        /// </summary>
        /// <returns>Printable Rectangle [In pixels]</returns>
        protected virtual Rectangle GetPageDimensions()
        {
            // These are the GDI GetDeviceCaps indices 110 to 113 for physical width, physical
            // height and physical offsets X and Y, all in device pixels.
            int physicalOffsetX = NativeGdiPC.GetDeviceCaps(PrinterDc, 112); // PHYSICALOFFSETX;
            int physicalOffsetY = NativeGdiPC.GetDeviceCaps(PrinterDc, 113); //physicalOffsetY
            int physicalWidth = NativeGdiPC.GetDeviceCaps(PrinterDc, 110); // Horizontal width
            int physicalHeight = NativeGdiPC.GetDeviceCaps(PrinterDc, 111); // Vertical width
            
            //-----------Calculates the pixel size of the printable area ------- 
             
            int screenHPixel = physicalOffsetX << 1;
            // Doubling the offset assumes the unprintable margin is the same on both sides. For
            // example, an offset of 50 and a physical width of 5100 give a printable width of 5100
            // - 100 = 5000 that starts at x = 50.
            int screenVPixel = physicalOffsetY << 1;
            int printerRectHpixel = physicalWidth  - screenHPixel;
            int printerRectVpixel = physicalHeight - screenVPixel;

            // The rectangle is in device pixels relative to the physical page, not relative to the
            // printable origin.
            return new Rectangle(physicalOffsetX, physicalOffsetY, printerRectHpixel, printerRectVpixel);
        }

        /// <summary>
        /// Draws a rectangle
        /// </summary>
        /// <param name="left">X-axis coordinate of left border of the rectangle</param>
        /// <param name="top">Y-axis coordinate of upper-right corner of the rectangle</param>
        /// <param name="right">X-axis coordinate of right border of the rectangle</param>
        /// <param name="bottom">Y-axis coordinate of bottom border of the rectangle</param>
        /// <returns>True if the function succeeds, otherwise False</returns>
        protected virtual bool Rectangle(int left, int top, int right, int bottom)
        {
            return NativeGdiPC.Rectangle(PrinterDc, left, top, right, bottom);
        }

        /// <summary>
        /// Replaces an object in a specified device context (DC) with a new object 
        /// of the same type
        /// </summary>
        /// <param name="objectHandle">Handle of object to select in to the device context </param>
        /// <returns>A Handle of the object being replaced</returns>
	    IntPtr IGdiWrapper.SelectObject(IntPtr objectHandle)
        {
            // The single-argument interface overload always targets PrinterDc, whereas the
            // two-argument overload lets the caller name any DC.
            return this.SelectObject(objectHandle);
        }


        /// <summary>
        /// Draws a rectangle
        /// </summary>
        /// <param name="hdc">Device Context</param>
        /// <param name="left">X-axis coordinate of left border of the rectangle</param>
        /// <param name="top">Y-axis coordinate of upper-right corner of the rectangle</param>
        /// <param name="right">X-axis coordinate of right border of the rectangle</param>
        /// <param name="bottomRect">X-axis coordinate of bottom border of the rectangle</param>
        /// <returns></returns>
        protected virtual bool Rectangle(IntPtr hdc, int left, int top, int right, int bottomRect)
        {
            return NativeGdiPC.Rectangle(hdc, left, top, right, bottomRect);
        }

        /// <summary>
        /// Replaces an object in a specified device context (DC) with a new object 
        /// of the same type
        /// </summary>
        /// <param name="objectHandle">Handle of object to select in to the device context </param>
        /// <returns>A Handle of the object being replaced</returns>
        protected IntPtr SelectObject(IntPtr deviceContext, IntPtr objectHandle)
        {
            return NativeGdiPC.SelectObject(deviceContext, objectHandle);
        }

        /// <summary>
        /// Sets the font color
        /// </summary>
        /// <param name="bgr">font Color</param>
        protected virtual void SetTextColor(int bgr)
        {
            NativeGdiPC.SetTextColor(PrinterDc, bgr);
        }

        /// <summary>
        /// Starts printing
        /// </summary>
        /// <param name="printerDevice"></param>
        /// <param name="overridePageOrientation"></param>
        protected virtual void StartDocument(IPrinterDevice printerDevice, OrientationType overridePageOrientation)
        {
            // The DC isn't valid at this point. We need to create it using the user's
            // printer settings.
            GetPrinterDeviceContext(printerDevice, overridePageOrientation);

            // CreateDC returns zero on failure, so a missing DC is reported here before StartDoc
            // can be called with it.
            if (PrinterDc == IntPtr.Zero)
            {
                throw new Exception("PrinterDc is not ");
            }

            // StartDoc must come after the DC has been created from the modified DEVMODE, because
            // paper, orientation and colour are fixed at creation.
            NativeGdiPC.StartDoc(PrinterDc, ref docInfo);
        }

        /// <summary>
        /// Starts a page
        /// </summary>
        protected virtual void StartPage()
        {
            NativeGdiPC.StartPage(PrinterDc);
        }

        /// <summary>
        /// Copies a bitmap from a source rectangle into a destination rectangle, stretching or compressing the bitmap to fit the dimensions of the destination rectangle, if necessary.
        /// </summary>
        /// <param name="leftDestination">x-coordinate, in logical units, of the upper-left corner of the destination rectangle.</param>
        /// <param name="topDestination">y-coordinate, in logical units, of the upper-left corner of the destination rectangle. </param>
        /// <param name="width">Width, in logical units, of the destination rectangle. </param>
        /// <param name="height">Height, in logical units, of the destination rectangle. </param>
        /// <param name="hdcSrc">Source device context.</param>
        /// <param name="leftSource">x-coordinate, in logical units, of the upper-left corner of the source rectangle. </param>
        /// <param name="topSource">y-coordinate, in logical units, of the upper-left corner of the source rectangle. </param>
        /// <param name="widthSource">Width, in logical units, of the source rectangle. </param>
        /// <param name="heightSource">Height, in logical units, of the source rectangle. </param>
        /// <returns>True if the function succeeds, otherwise False</returns>
        protected virtual bool StretchBlt(int leftDestination, int topDestination, int width, int height, IntPtr hdcSrc, int leftSource, int topSource, int widthSource, int heightSource)
        {
            // Sets the bitmap stretch mode to the COLORONCOLOR which is the only mode supported.

            NativeGdiPC.SetStretchBltMode(PrinterDc, (uint)Common.Printer.GdiPrinter.NativeWrappers.StretchModes.STRETCH_DELETESCANS);

            // Stretches the bitmap to fit the printable area

            return NativeGdiPC.StretchBlt(PrinterDc,leftDestination, topDestination,width,height, hdcSrc, leftSource, topSource,widthSource,heightSource, (uint)TernaryRasterOperations.SRCCOPY);
        }

        /// <summary>
        /// DebuggerStepThrough makes the debugger step over these interface forwarders straight
        /// into the protected virtual implementations.
        /// </summary>
        [DebuggerStepThrough]
        IntPtr IGdiWrapper.CreateCompatibleDeviceContext(IntPtr hdc)
        {
            return CreateCompatibleDeviceContext(hdc);
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.DeleteDeviceContext(IntPtr deviceContext)
        {
            return DeleteDeviceContext(deviceContext);
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.DeleteObject(IntPtr objectHandle)
        {
            return DeleteObject(objectHandle);
        }

        [DebuggerStepThrough]
        void IGdiWrapper.EndDocument()
        {
            EndDocument();
        }

        [DebuggerStepThrough]
        void IGdiWrapper.EndPage()
        {
            EndPage();
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.ExtTextOut(int x, int y, int options, IntPtr rect, string str, int len, IntPtr spacings)
        {
            return ExtTextOut(x, y, options, rect, str, len, spacings);
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.GetTextExtentExPoint(string text, int textLength, int maxExtent, out int charFitCount, int[] alpDx, out System.Drawing.Size extentSize)
        {
            return GetTextExtentExPoint(text, textLength, maxExtent, out charFitCount, alpDx, out extentSize);
        }

        [DebuggerStepThrough]
        Rectangle IGdiWrapper.GetPageDimensions()
        {
            return GetPageDimensions();
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.Rectangle(int left, int top, int right, int bottom)
        {
            return Rectangle(left, top, right, bottom);
        }

        [DebuggerStepThrough]
        IntPtr IGdiWrapper.SelectObject(IntPtr deviceContext, IntPtr objectHandle)
        {
            return SelectObject(deviceContext, objectHandle);
        }

        [DebuggerStepThrough]
        void IGdiWrapper.SetTextColor(int bgr)
        {
            SetTextColor(bgr);
        }

        [DebuggerStepThrough]
        IntPtr IGdiWrapper.CreateFontIndirect(LogFontWrapper font)
        {
            return CreateFontIndirect(font);
        }

        [DebuggerStepThrough]
        void IGdiWrapper.StartDocument(IPrinterDevice printerDevice, OrientationType overridePageOrientation)
        {
            StartDocument(printerDevice, overridePageOrientation);
        }

        [DebuggerStepThrough]
        void IGdiWrapper.StartPage()
        {
            StartPage();
        }

        [DebuggerStepThrough]
        bool IGdiWrapper.StretchBlt(int leftDestination, int topDestination, int width, int height, IntPtr hdcSrc, int leftSource, int topSource, int widthSource, int heightSource)
        {
            return StretchBlt(leftDestination, topDestination, width, height, hdcSrc, leftSource, topSource, widthSource, heightSource);
        }

        int IGdiWrapper.GetDeviceCaps(int index)
        {
            return GetDeviceCaps(index);
        }

        #endregion

        #region Private Methods

        private static IntPtr GetPrinterDeviceContext(string printerName, IntPtr printerHandle, IPrinterDevice printer, OrientationType overridePageOrientation)
        {
            // With mode 0 and no buffers, DocumentProperties returns the size the DEVMODE needs,
            // including driver-private data. A negative value means failure.
            int sizeNeeded = NativeGdiPC.DocumentProperties(IntPtr.Zero, printerHandle, printerName, IntPtr.Zero, IntPtr.Zero, 0);
            if (sizeNeeded < 0)
                throw new Win32Exception(Marshal.GetLastWin32Error());

            // This buffer is owned by the caller on success and must be released with FreeHGlobal.
            // It is freed here only when an exception escapes.
            IntPtr devModeOutput = Marshal.AllocHGlobal(sizeNeeded + 100);
            try
            {
                // The first DM_OUT_BUFFER call fills the buffer with the printer's current
                // settings, so that only the fields changed below differ from them.
                if (NativeGdiPC.DocumentProperties(IntPtr.Zero, printerHandle, printerName, devModeOutput, IntPtr.Zero, (int)DocumentPropertiesMode.DM_OUT_BUFFER) < 0)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                // The public part is read, changed and written back in place. The driver-private
                // bytes after the structure are left untouched.
                Marshal.StructureToPtr(ChangeDevMode((DevMode)Marshal.PtrToStructure(devModeOutput, typeof(DevMode)), printer, overridePageOrientation), devModeOutput, true);

                // Passing the same buffer as input and output lets the driver merge the changed
                // public fields with its private data.
                if (NativeGdiPC.DocumentProperties(IntPtr.Zero, printerHandle, printerName, devModeOutput, devModeOutput, (int)(DocumentPropertiesMode.DM_IN_BUFFER | DocumentPropertiesMode.DM_OUT_BUFFER)) < 0)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            catch
            {
                Marshal.FreeHGlobal(devModeOutput);
                throw;
            }

            return devModeOutput;
        }

        /// <summary>
        /// Order is default printer name, open printer, build DEVMODE, then CreateDC. The DEVMODE
        /// and the printer handle are released afterwards in every case.
        /// </summary>
        private void GetPrinterDeviceContext(IPrinterDevice printer, OrientationType overridePageOrientation)
        {
            // The buffer holds 255 characters. GetDefaultPrinter returns false if the name does
            // not fit, and that is reported below as a load failure.
            StringBuilder printerNameBuf = new StringBuilder(255);
            int bufLen = 255;

            // Get the name of the default printer.
            if (NativeGdiPC.GetDefaultPrinter(printerNameBuf, ref bufLen) == false)
                throw new Exception("Failed to laod Default Printer");


            IntPtr printerHandle = IntPtr.Zero;
            if (NativeGdiPC.OpenPrinter(printerNameBuf.ToString(), ref printerHandle, IntPtr.Zero) == 0)
            {
                throw new Exception("Unable to connnect to printer");
            }

            // This starts as zero so the finally block can free it even when building the DEVMODE
            // throws. FreeHGlobal ignores IntPtr.Zero.
            IntPtr printerDeviceContext = IntPtr.Zero;
            try
            {
                printerDeviceContext = GetPrinterDeviceContext(printerNameBuf.ToString(), printerHandle, printer, overridePageOrientation);
                // "WINSPOOL" together with the printer name and the prepared DEVMODE gives a DC
                // that uses the chosen paper, orientation and colour.
                PrinterDc = NativeGdiPC.CreateDC("WINSPOOL", printerNameBuf.ToString(), null, printerDeviceContext);
            }
            finally
            {
                Marshal.FreeHGlobal(printerDeviceContext);
                if (printerHandle != IntPtr.Zero)
                    NativeGdiPC.ClosePrinter(printerHandle);
            }
        }

        private static DevMode ChangeDevMode(DevMode devModeInput, IPrinterDevice printer, OrientationType overridePageOrientation)
        {
            // Fields tells the driver which DEVMODE members to honour. A member set below without
            // its flag here would be ignored.
            devModeInput.Fields = (int)(DeviceModeFieldsFlags.DM_COPIES | DeviceModeFieldsFlags.DM_ORIENTATION | DeviceModeFieldsFlags.DM_COLOR | DeviceModeFieldsFlags.DM_PAPERSIZE | DeviceModeFieldsFlags.DM_PRINTQUALITY);
            
            devModeInput.PaperSize = (short)printer.PaperSize;
            // Print quality and copies are fixed here and do not come from the printer settings.
            devModeInput.PrintQuality = (short)PrintQualityFlag.DMRES_MEDIUM;
            
            devModeInput.Copies = 1;
            // Orientation always comes from the override argument, never from IPrinterDevice.
            devModeInput.Orientation = (short)overridePageOrientation;

            // The colour setting is cast directly from the enum value, so ColorType values must
            // match the DEVMODE colour codes.
            devModeInput.Color = (short)printer.ColorType;
            return devModeInput;
        }

        private IntPtr SelectObject(IntPtr objectHandle)
        {
            return NativeGdiPC.SelectObject(PrinterDc, objectHandle);
        }

        #endregion
    }
}
