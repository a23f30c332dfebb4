/*
 * Decodes a GDI+ bitmap from a stream or file, steps through its time frames, and yields one
 * FrameInfo for each frame that could be selected. The shared iterator GetFramesInternal records
 * each frame's delay and size. It then hands the frame, converted to a WPF image and optionally
 * resized, to a callback chosen by the public method. GetFrames passes no callback,
 * GetComposedBitmapFrames stores each frame image on its FrameInfo, and GetComposedBitmap draws
 * every frame side by side into one strip. The iterator is lazy, so each caller forces it with
 * ToList while the source stream is still open.
 */
namespace Peldevio.ApplicationFramework.Common.Graphics
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using log4net;

    public class AnimatedGifHelper
    {
        #region Constants

        /// <summary>
        /// GDI+ property tag holding the frame delays; the code reads each entry as a 4-byte
        /// integer counted in hundredths of a second.
        /// </summary>
        private const int FrameDelayPropertyId = 0x5100;

        /// <summary>
        /// Applied to the decoded bitmap, so the resolutions recorded in ImageInfoInternal, and
        /// with them the composed strip's dpi, are 96.
        /// </summary>
        private const float DesiredDpi = 96f;

        #endregion

        #region Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(AnimatedGifHelper));

        private BitmapHelper bitmapHelper;

        #endregion

        #region Properties

        /// <summary>
        /// Created on first read; the internal setter lets code in this assembly supply another
        /// instance before frames are converted.
        /// </summary>
        internal BitmapHelper BitmapHelper
        {
            get
            {
                if (this.bitmapHelper == null)
                {
                    this.bitmapHelper = new BitmapHelper();
                }

                return this.bitmapHelper;
            }

            set
            {
                this.bitmapHelper = value;
            }
        }

        #endregion

        #region Public Methods

        public static bool IsSupported(Stream bitmapStream)
        {
            // Animated Gif Support
            // Need to check number of frames because it could flagged as Gif but doesn't have any animation
            var info = new ImageInfo(bitmapStream);
            return info.IsAnimated;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose here.")]
        public IList<FrameInfo> GetFrames(Stream bitmapStream, string symbolName)
        {
            // No callback is given, so each FrameInfo gets only its Index, while Delay, Width,
            // Height and Image keep their defaults.
            return this.GetFramesInternal(bitmapStream, symbolName, null).ToList();
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose here.")]
        public IList<FrameInfo> GetFrames(string filePath, string symbolName)
        {
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // ToList runs the lazy iterator here, inside the using, so the file stays open
                // while frames are decoded; returning the bare sequence would leave it to read a
                // closed stream.
                return this.GetFramesInternal(fileStream, symbolName, null).ToList();
            }
        }
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose here.")]
        public BitmapSource GetComposedBitmap(Stream bitmapStream, string symbolName, Size maxSize)
        {
            RenderTargetBitmap renderedBitmap = null;
            // ToList only drives the iterator: the lambda captures renderedBitmap, which the first
            // frame creates and later frames draw into. maxSize sets both each frame's resize
            // target and the strip's cell size.
            this.GetFramesInternal(bitmapStream, symbolName, maxSize, (info, frame, image) => CreatePicture(ref renderedBitmap, info, frame, image)).ToList();
            // Still null when the stream does not decode to a Bitmap or when no frame could be
            // selected.
            return renderedBitmap;
        }

        public IList<FrameInfo> GetComposedBitmapFrames(Stream bitmapStream, string symbolName)
        {
            // Size.Empty is used, so frames keep their native size and each FrameInfo receives its
            // own frame image.
            return this.GetFramesInternal(bitmapStream, symbolName, (info, decoder, image) => decoder.Image = GetFrameImageInternal(info, image)).ToList();
        }

        #endregion

        #region Methods

        internal IEnumerable<FrameInfo> GetFramesInternal(Stream bitmapStream, string symbolName, Action<ImageInfoInternal, FrameInfo, ImageSource> fillFrameImage)
        {
            return this.GetFramesInternal(bitmapStream, symbolName, Size.Empty, fillFrameImage);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Image dispose will done in finally.")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Peldevio.ApplicationFramework.Interfaces.Logger.Warn(System.String)", Justification = "Message is reserved for debug only")]
        private IEnumerable<FrameInfo> GetFramesInternal(Stream bitmapStream, string symbolName, Size size, Action<ImageInfoInternal, FrameInfo, ImageSource> fillFrameImage)
        {
            Bitmap bitmap = null;
            try
            {
                // A decoded image that is not a Bitmap ends the sequence empty; the finally block
                // still runs.
                bitmap = Image.FromStream(bitmapStream) as Bitmap;
                if (bitmap == null)
                {
                    yield break;
                }

                bitmap.SetResolution(DesiredDpi, DesiredDpi);
                var info = new ImageInfoInternal
                {
                    Width = size == Size.Empty ? bitmap.Width : size.Width,
                    Height = size == Size.Empty ? bitmap.Height : size.Height,
                    FrameCount = bitmap.GetFrameCount(FrameDimension.Time),
                    HorizontalResolution = (int)bitmap.HorizontalResolution,
                    VerticalResolution = (int)bitmap.VerticalResolution
                };

                var propertyItem = bitmap.GetPropertyItem(FrameDelayPropertyId);
                var frameDelay = 0;
                // A frame that cannot be selected is logged and skipped, so the result can hold
                // fewer entries than FrameCount, with gaps in Index.
                for (var frameIndex = 0; frameIndex < info.FrameCount; frameIndex++)
                {
                    try
                    {
                        bitmap.SelectActiveFrame(FrameDimension.Time, frameIndex);
                    }
                    catch (ExternalException exception)
                    {
                        log.Warn(string.Format(CultureInfo.CurrentCulture, "GIF Frame out of range: {0} maxrange: {1} symbol: {2}", frameIndex, info.FrameCount, symbolName), exception);
                        continue;
                    }

                    var frameInfo = new FrameInfo
                    {
                        Index = frameIndex,
                    };

                    if (fillFrameImage != null)
                    {
                        // Delay entries are equal slices of the property value: with Len 12 and 3
                        // frames each slice is 4 bytes, so frame 2 reads bytes 8 to 11.
                        frameDelay = BitConverter.ToInt32(propertyItem.Value, frameIndex * (propertyItem.Len / info.FrameCount));
                        // Hundredths of a second become milliseconds: a stored 1 gives 10 ms,
                        // which the FrameInfo setter then raises to 20 ms.
                        frameInfo.Delay = TimeSpan.FromMilliseconds(frameDelay * 10);
                        frameInfo.Height = info.Height;
                        frameInfo.Width = info.Width;

                        // Runs while this frame is still the active one, before the yield lets the
                        // loop select the next frame.
                        this.CreatePicture(frameInfo, bitmap, size, info, fillFrameImage);
                    }

                    yield return frameInfo;
                }

                yield break;
            }
            finally
            {
                // Runs when enumeration finishes or the consumer disposes the enumerator, so the
                // bitmap lives as long as the enumeration.
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Peldevio.ApplicationFramework.Interfaces.Logger.Error(System.String)", Justification = "Message is reserved for micro debug only")]
        private void CreatePicture(FrameInfo frameInfo, Bitmap bitmap, Size size, ImageInfoInternal info, Action<ImageInfoInternal, FrameInfo, ImageSource> fillFrameImage)
        {
            // Converts the currently active frame, then resizes it only when a target size was
            // given.
            var frameBitmap = this.BitmapHelper.ConvertBitmapToBitmapSource(bitmap);

            if (size != Size.Empty)
            {
                frameBitmap = BitmapHelper.CreateResizedBitmapSource(frameBitmap, size);
            }

            fillFrameImage(info, frameInfo, frameBitmap);
        }

        /// <summary>
        /// Passes the callback's image through unchanged; info is not used.
        /// </summary>
        private static ImageSource GetFrameImageInternal(ImageInfoInternal info, ImageSource bitmapSource)
        {
            return bitmapSource;
        }

        [SuppressMessage("Microsoft.Security", "CA2103:ReviewImperativeSecurity", Justification = "code is safe")]
        private static void CreatePicture(ref RenderTargetBitmap renderedBitmap, ImageInfoInternal info, FrameInfo frame, ImageSource image)
        {
            // One strip sized for all frames: 4 frames of 32 by 32 pixels give a 128 by 32 target.
            if (renderedBitmap == null)
            {
                renderedBitmap = new RenderTargetBitmap(info.Width * info.FrameCount, info.Height, info.HorizontalResolution, info.VerticalResolution, PixelFormats.Pbgra32);
            }

            // Every FrameInfo shares the same strip, which fills in as later frames render into
            // it.
            frame.Image = renderedBitmap;

            var drawingVisual = new DrawingVisual();
            using (var visualDrawingContext = drawingVisual.RenderOpen())
            {
                RectangleGeometry rectangleGeometry = null;
                // Frame 2 of 32-pixel frames lands at x = 64; its position comes from info.Width,
                // while its drawn size comes from the frame.
                var frameRect = new System.Windows.Rect(new System.Windows.Point(frame.Index * info.Width, 0), new System.Windows.Size(frame.Width, frame.Height));
                visualDrawingContext.PushClip(rectangleGeometry);
                rectangleGeometry = new RectangleGeometry(frameRect);
                visualDrawingContext.DrawImage(image, frameRect);
                rectangleGeometry.Freeze();
            }

            // Render draws over what the strip already holds, so earlier frames stay in their
            // cells.
            renderedBitmap.Render(drawingVisual);
        }

        #endregion
    }
}
