/*
 * Exposes a native device context handle and must be disposed after use.
 */
using System;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public interface IPrintImageToGdiConverter : IDisposable
    {
        IntPtr DeviceContext { get; }
    }
}
