namespace Peldevio.ApplicationFramework.Common.Graphics
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Size, transparency and animation of an image read from a stream. The stream is left at the
    /// position it had, so the caller can read the image again.
    /// </summary>
    public class ImageInfo : IDisposable
    {
        #region Constructors

        public ImageInfo(Stream imageStream)
        {
            long position = imageStream.CanSeek ? imageStream.Position : 0;
            using (var image = Image.FromStream(imageStream))
            {
                this.Width = image.Width;
                this.Height = image.Height;
                this.SupportsTansparency = Image.IsAlphaPixelFormat(image.PixelFormat) || (image.Flags & (int)ImageFlags.HasAlpha) != 0;
                this.IsAnimated = image.FrameDimensionsList.Contains(FrameDimension.Time.Guid) && image.GetFrameCount(FrameDimension.Time) > 1;
            }

            if (imageStream.CanSeek)
            {
                imageStream.Position = position;
            }
        }

        #endregion

        #region Properties

        public int Width { get; private set; }

        public int Height { get; private set; }

        public bool SupportsTansparency { get; private set; }

        /// <summary>
        /// True only for an image with more than one frame in time (an animated GIF).
        /// </summary>
        public bool IsAnimated { get; private set; }

        #endregion

        /// <summary>
        /// The image is read whole in the constructor; nothing is held afterwards.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
