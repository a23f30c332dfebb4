using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Common.Graphics
{
    internal abstract partial class BitmapModifierBase
    {
        /// <summary>
        /// The modified copy of the bitmap; the source stays as it was.
        /// </summary>
        public BitmapSource ModifyBitmap(BitmapSource sourceBitmap)
        {
            bool modified;
            return Process(sourceBitmap, out modified);
        }

        /// <summary>
        /// The modified copy of the bitmap, with the flag <see cref="Process"/> gives.
        /// </summary>
        public BitmapSource ModifyBitmap(BitmapSource sourceBitmap, out bool modified)
        {
            return Process(sourceBitmap, out modified);
        }

        /// <summary>
        /// Copies the pixels as Bgra32, lets <see cref="ModifyPixel"/> change each one and builds a
        /// new bitmap of the same size and resolution from them.
        /// </summary>
        private unsafe BitmapSource ProcessBitmap(BitmapSource sourceBitmap)
        {
            BitmapSource bgraBitmap = Modify(sourceBitmap);
            int width = bgraBitmap.PixelWidth;
            int height = bgraBitmap.PixelHeight;
            int stride = width * ColorBgra.SizeOf;
            var pixels = new byte[stride * height];
            bgraBitmap.CopyPixels(pixels, stride, 0);

            fixed (byte* rawBitmapBytes = pixels)
            {
                ProcessBitmapPixels(rawBitmapBytes, width * height);
            }

            return BitmapSource.Create(width, height, bgraBitmap.DpiX, bgraBitmap.DpiY, PixelFormats.Bgra32, null, pixels, stride);
        }
    }
}
