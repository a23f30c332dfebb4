using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// helper class for image resizability
    /// </summary>
    public static class ImageSizeHelper
    {
        /// <summary>
        /// get new image size that keeps aspect ratio
        /// </summary>
        /// <param name="imageSize">image size</param>
        /// <param name="desiredWidth">resizing width</param>
        /// <param name="desiredHeight">resizing height</param>
        public static Size GetImageSizeKeepAspectRatio(Size imageSize, double desiredWidth, double desiredHeight)
        {
            return GetImageSizeKeepAspectRatio(imageSize.Width, imageSize.Height, desiredWidth, desiredHeight, true, true);
        }

        /// <summary>
        /// get new image size that keeps aspect ratio
        /// </summary>
        /// <param name="imageWidth">image wideth</param>
        /// <param name="imageHeight">image height</param>
        /// <param name="desiredWidth">resizing width</param>
        /// <param name="desiredHeight">resizing height</param>
        /// <param name="validateImageSize">whether validate image size (default is true)</param>
        /// <param name="checkExceedsDesiredArea">whether check exceeding image size over desired rect (default is true)</param>
        public static Size GetImageSizeKeepAspectRatio(double imageWidth, double imageHeight, double desiredWidth, double desiredHeight, bool validateImageSize = true, bool checkExceedsDesiredArea = true)
        {
            if (validateImageSize)
            {
                if (imageHeight <= 0.0)
                {
                    return System.Drawing.Size.Empty;
                }
                if (imageWidth <= 0.0)
                {
                    return System.Drawing.Size.Empty;
                }
            }

            var newSize = new Size((int)imageWidth, (int)imageHeight);
            if (checkExceedsDesiredArea && imageWidth <= desiredWidth && imageHeight <= desiredHeight)
            {
                return newSize;
            }

            double newWidth;
            double newHeight;
            GetImageSizeKeepAspectRatio(imageWidth, imageHeight, desiredWidth, desiredHeight, out newWidth, out newHeight);

            return new Size((int)newWidth, (int)newHeight);
        }

        /// <summary>
        /// get new image size that keeps aspect ratio
        /// </summary>
        /// <param name="imageWidth">image wideth</param>
        /// <param name="imageHeight">image height</param>
        /// <param name="desiredWidth">resizing width</param>
        /// <param name="desiredHeight">resizing height</param>
        /// <param name="resultWidth">result width</param>
        /// <param name="resultHeight">result height</param>
        public static void GetImageSizeKeepAspectRatio(double imageWidth, double imageHeight, double desiredWidth, double desiredHeight, out double resultWidth, out double resultHeight)
        {
            var imageRatio = (double)imageWidth / imageHeight;
            if ((desiredWidth / desiredHeight) > imageRatio)
            {
                resultWidth = desiredHeight * imageRatio;
                resultHeight = desiredHeight;
            }
            else
            {
                resultWidth = desiredWidth;
                resultHeight = desiredWidth / imageRatio;
            }
        }
    }
}
