using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Common.Graphics
{
    /// <summary>
    /// Makes thumbnails: a new bitmap of the asked size with the image scaled into it, its aspect
    /// ratio kept and centred on a transparent background.
    /// </summary>
    public class ThumbnailCreator : IDisposable
    {
        /// <summary>
        /// The thumbnail of the image file at <paramref name="imagePath"/>; the file is not kept open.
        /// </summary>
        public Image GetThumbnail(string imagePath, int width, int height)
        {
            using (var stream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var image = Image.FromStream(stream))
            {
                return GetThumbnail(image, width, height);
            }
        }

        /// <summary>
        /// A new bitmap the caller owns and may draw on; <paramref name="image"/> is not changed.
        /// </summary>
        public static Image GetThumbnail(Image image, int width, int height)
        {
            var thumbnail = new Bitmap(Math.Max(width, 1), Math.Max(height, 1), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            double scale = Math.Min((double)thumbnail.Width / image.Width, (double)thumbnail.Height / image.Height);
            int scaledWidth = (int)Math.Round(image.Width * scale);
            int scaledHeight = (int)Math.Round(image.Height * scale);

            using (var graphics = System.Drawing.Graphics.FromImage(thumbnail))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, (thumbnail.Width - scaledWidth) / 2, (thumbnail.Height - scaledHeight) / 2, scaledWidth, scaledHeight);
            }

            return thumbnail;
        }

        /// <summary>
        /// The thumbnail as a frozen WPF image.
        /// </summary>
        public static ImageSource CreateImageSource(Image image, int width, int height)
        {
            using (var thumbnail = GetThumbnail(image, width, height))
            using (var stream = new MemoryStream())
            {
                thumbnail.Save(stream, ImageFormat.Png);
                stream.Position = 0;

                var imageSource = new BitmapImage();
                imageSource.BeginInit();
                imageSource.CacheOption = BitmapCacheOption.OnLoad;
                imageSource.StreamSource = stream;
                imageSource.EndInit();
                imageSource.Freeze();
                return imageSource;
            }
        }

        /// <summary>
        /// Nothing is held between calls.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
