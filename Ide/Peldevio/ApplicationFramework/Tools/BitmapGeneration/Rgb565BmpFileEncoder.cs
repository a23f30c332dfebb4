using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using FreeImageAPI;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.BitmapGeneration
{
    /// <summary>
    ///     Encodes an image into a 16 bit bitmap file using the RGB565 format.
    /// </summary>
    internal sealed class Rgb565BmpFileEncoder : IBitmapFileEncoder
    {
        #region Public Methods

        void IBitmapFileEncoder.Save(string fileName) => Encode(fileName);

        /// <summary>
        ///     Saves a BitmapSource image to a 16 bit BMP.
        /// </summary>
        /// <param name="fileName">The full path of the BMP file.</param>
        public void Encode(string fileName)
        {
            // Declared outside the try so the finally block can dispose it even when conversion or
            // saving throws part way.
            Bitmap bitmap = null;
            try
            {
                bitmap = GetBitmapFromBitmapSource(BitmapSource);

                // FreeImage gets its own copy of the pixels, so the GDI+ bitmap is only needed
                // until this call returns.
                var fiBitmap = FreeImage.CreateFromBitmap(bitmap);

                // The converted image is assigned back to the same handle, so only this converted
                // image is unloaded below.
                fiBitmap = FreeImage.ConvertTo16Bits565(fiBitmap);

                FreeImage.Save(FREE_IMAGE_FORMAT.FIF_BMP, fiBitmap, fileName, FREE_IMAGE_SAVE_FLAGS.BMP_SAVE_RLE);

                // Unmanaged FreeImage memory is not covered by the finally block; it is released
                // only when saving succeeds.
                FreeImage.UnloadEx(ref fiBitmap);
            }
            finally
            {
                bitmap?.Dispose();
            }
        }

        #endregion
        // ---------------------------------------------------------------------
        #region Public Properties

        /// <summary>
        ///     Gets or sets the bitmap source.
        /// </summary>
        /// <value>The bitmap source.</value>
        public BitmapSource BitmapSource { get; set; }

        #endregion
        // ---------------------------------------------------------------------
        #region Private Methods

        /// <summary>
        ///     Converts a BitmapSource image to a Bitmap.
        /// </summary>
        /// <param name="bitmapSource">The image as a BitmapSource.</param>
        /// <returns>The image as a Bitmap.</returns>
        private static Bitmap GetBitmapFromBitmapSource(BitmapSource bitmapSource)
        {
            var stream = new MemoryStream();
            stream.Position = 0L;

            // Encoding to BMP in memory gives System.Drawing a format it can read back without
            // pixel-format mapping.
            var encoder = new BmpBitmapEncoder {Frames = {BitmapFrame.Create(bitmapSource)}};
            encoder.Save(stream);

            // GDI+ requires the stream to stay open for the bitmap's lifetime, so it is not
            // disposed here.
            return new Bitmap(stream);
        }

        #endregion
    }
}
