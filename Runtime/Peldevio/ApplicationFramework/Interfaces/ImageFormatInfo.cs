using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The native image information that <see cref="IImage.GetImageInfo"/> fills; field order
    /// follows the native struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ImageFormatInfo
    {
        public Guid RawDataFormat;
        public int PixelFormat;
        public uint Width;
        public uint Height;
        public uint TileWidth;
        public uint TileHeight;
        public double Xdpi;
        public double Ydpi;
        public uint Flags;
    }
}
