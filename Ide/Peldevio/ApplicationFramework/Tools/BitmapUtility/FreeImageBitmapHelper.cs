/*
 * Turns an image stream into a run-length encoded 16-bit 5-6-5 BMP file through FreeImage.
 */
using FreeImageAPI;
using Peldevio.ApplicationFramework.Common.Graphics;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.BitmapUtility
{
    public class FreeImageBitmapHelper : BitmapHelper
    {
        public virtual bool SaveStreamToBitmap(Stream imageStream, string filePath)
        {
            if (imageStream != null)
            {
                // The stream is rewound first, so a stream that has already been partly read still
                // loads from its start.
                imageStream.Seek(0, SeekOrigin.Begin);

                FIBITMAP image = FreeImage.LoadFromStream(imageStream);
                FIBITMAP dib_16bpp = FreeImage.ConvertTo16Bits565(image);

                FreeImage.FlipVertical(dib_16bpp);
                FreeImage.Save(FREE_IMAGE_FORMAT.FIF_BMP, dib_16bpp, filePath, FREE_IMAGE_SAVE_FLAGS.BMP_SAVE_RLE);

                // The result only shows whether the conversion produced a bitmap.
                bool result = (!dib_16bpp.IsNull);

                // Both native bitmaps are freed before returning.
                FreeImage.UnloadEx(ref image);
                FreeImage.UnloadEx(ref dib_16bpp);

                return result;
            }

            // A null stream gives false, and no file is written.
            return false;
        }
    }
}
