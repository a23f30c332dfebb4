/*
 * Exposes the given image's bitmap device context directly, with no conversion. Dispose does
 * nothing, so that context stays owned by the GdiImage.
 */
using System;
using Peldevio.ApplicationFramework.Common.Printer.Document;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public class NullPrintImageToGdiConverter : IPrintImageToGdiConverter, IDisposable
    {
        private readonly GdiImage m_GdiImage;

        public NullPrintImageToGdiConverter(GdiImage gdiImage)
        {
            m_GdiImage = gdiImage;
        }

        public IntPtr DeviceContext
        {
            get { return m_GdiImage.BitmapDeviceContext; }
        }

        public void Dispose()
        {}
    }
}
