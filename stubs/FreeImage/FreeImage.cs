// Stand-in for the FreeImage .NET wrapper (FreeImageAPI): a bitmap handle over System.Drawing, conversion to 16-bit RGB565 and saving that as a BMP file.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace FreeImageAPI
{
    public enum FREE_IMAGE_FORMAT
    {
        FIF_BMP = 0
    }

    [Flags]
    public enum FREE_IMAGE_SAVE_FLAGS
    {
        DEFAULT = 0,
        BMP_SAVE_RLE = 1
    }

    /// <summary>
    /// Handle of a bitmap held by the library.
    /// </summary>
    public struct FIBITMAP
    {
        internal Bitmap Bitmap;

        public bool IsNull => Bitmap == null;
    }

    public static class FreeImage
    {
        public static FIBITMAP CreateFromBitmap(Bitmap bitmap)
        {
            return new FIBITMAP { Bitmap = new Bitmap(bitmap) };
        }

        public static FIBITMAP ConvertTo16Bits565(FIBITMAP dib)
        {
            var source = dib.Bitmap;
            var converted = source.Clone(new Rectangle(0, 0, source.Width, source.Height), PixelFormat.Format16bppRgb565);
            source.Dispose();
            return new FIBITMAP { Bitmap = converted };
        }

        /// <summary>
        /// Writes the bitmap as a BMP file. A 16-bit RGB565 bitmap is written with its colour masks
        /// (BI_BITFIELDS); RLE applies only to 4- and 8-bit images, so the flag changes nothing here.
        /// </summary>
        public static bool Save(FREE_IMAGE_FORMAT format, FIBITMAP dib, string filename, FREE_IMAGE_SAVE_FLAGS flags)
        {
            if (dib.IsNull || format != FREE_IMAGE_FORMAT.FIF_BMP)
                return false;

            var bitmap = dib.Bitmap;
            if (bitmap.PixelFormat != PixelFormat.Format16bppRgb565)
            {
                bitmap.Save(filename, ImageFormat.Bmp);
                return true;
            }

            int width = bitmap.Width, height = bitmap.Height;
            int stride = (width * 2 + 3) & ~3;
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format16bppRgb565);
            try
            {
                using (var writer = new BinaryWriter(File.Create(filename)))
                {
                    const int headerSize = 14 + 40 + 12;
                    int imageSize = stride * height;
                    writer.Write((ushort)0x4D42);
                    writer.Write(headerSize + imageSize);
                    writer.Write(0);
                    writer.Write(headerSize);
                    writer.Write(40);
                    writer.Write(width);
                    writer.Write(height);
                    writer.Write((ushort)1);
                    writer.Write((ushort)16);
                    writer.Write(3); // BI_BITFIELDS
                    writer.Write(imageSize);
                    writer.Write(2835);
                    writer.Write(2835);
                    writer.Write(0);
                    writer.Write(0);
                    writer.Write(0xF800);
                    writer.Write(0x07E0);
                    writer.Write(0x001F);

                    var row = new byte[stride];
                    for (int y = height - 1; y >= 0; y--)
                    {
                        Array.Clear(row, 0, stride);
                        Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), row, 0, width * 2);
                        writer.Write(row);
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }

            return true;
        }

        public static FIBITMAP LoadFromStream(Stream stream)
        {
            using (var image = new Bitmap(stream))
            {
                return new FIBITMAP { Bitmap = new Bitmap(image) };
            }
        }

        public static bool FlipVertical(FIBITMAP dib)
        {
            if (dib.IsNull)
                return false;

            dib.Bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
            return true;
        }

        public static void UnloadEx(ref FIBITMAP dib)
        {
            dib.Bitmap?.Dispose();
            dib = default(FIBITMAP);
        }
    }
}
