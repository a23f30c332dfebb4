/*
 * Wraps a bitmap image in a GDI memory device context so GDI calls can work on its pixels. The
 * constructor gets a Graphics over the bitmap and its HDC, creates a GDI bitmap handle from the
 * pixels, makes a memory context compatible with that HDC and selects the handle into it.
 * DeviceContext exposes that memory context. Dispose frees the Graphics, the HDC, the bitmap
 * handle and the memory context.
 */
using System;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;
using CDG = System.Drawing;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public class BitmapPrintImageToGdiConverter : IPrintImageToGdiConverter
    {
        private readonly IGdiWrapper m_Gdi;
        private readonly CDG.Graphics m_Graphics;
        private readonly IntPtr m_GraphicsDeviceContext;
        private readonly IntPtr m_BitmapHandle;
        private readonly IntPtr m_CompatibleDeviceContext;
        private readonly IntPtr m_DeviceContext;

        public BitmapPrintImageToGdiConverter(IGdiWrapper gdi, BitmapImage image)
        {
            m_Gdi = gdi;
            m_Graphics = CDG.Graphics.FromImage(image.Bitmap);
            m_GraphicsDeviceContext = m_Graphics.GetHdc();

            // GetHbitmap makes a new GDI bitmap object from the pixels, so it is a separate handle
            // that Dispose must delete.
            m_BitmapHandle = image.Bitmap.GetHbitmap();
            m_CompatibleDeviceContext = gdi.CreateCompatibleDeviceContext(m_GraphicsDeviceContext);
            // Once the bitmap is selected, drawing into or reading from the memory context acts on
            // that GDI bitmap.
            gdi.SelectObject(m_CompatibleDeviceContext, m_BitmapHandle);

            m_DeviceContext = m_CompatibleDeviceContext;
        }

        public IntPtr DeviceContext
        {
            get { return m_DeviceContext; }
        }

        public virtual void Dispose()
        {
            m_Graphics.Dispose();
            m_Gdi.DeleteObject(m_GraphicsDeviceContext);
            m_Gdi.DeleteObject(m_BitmapHandle);
            m_Gdi.DeleteDeviceContext(m_CompatibleDeviceContext);
        }
    }
}
