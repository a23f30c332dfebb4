/*
 * COM interface imported by its GUID and called through IUnknown. Each method returns a uint
 * result, and the size, the image info and the thumbnail come back through out parameters.
 */
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
  [ComImport]
  [Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComVisible(true)]
  public interface IImage
  {
    uint GetPhysicalDimension(out System.Drawing.Size size);
    uint GetImageInfo(out ImageFormatInfo info);
    uint SetImageFlags(uint flags);
    uint Draw(System.IntPtr hdc, ref System.Drawing.Rectangle dstRect, System.IntPtr NULL);
    uint PushIntoSink();
    uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
  }
}
