/*
 * Loads images from files and streams, rescales them, converts them between the WPF BitmapSource
 * model and GDI+ Bitmap, renders brushes and UI elements to images, captures screen areas and
 * compares files byte-wise. Stream and file loaders first read the pixel size from a BitmapFrame,
 * then rewind the stream and decode with DecodePixelWidth or DecodePixelHeight so that large
 * images are decoded already capped at GetMaximumImageSize. Rendering methods draw into a
 * DrawingVisual, and RenderVisualToImage scales it with GetNewSize into a RenderTargetBitmap. Most
 * factories are static; the instance members share only the log and a notification object created
 * on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using log4net;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Color = System.Windows.Media.Color;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Rectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;
using Size = System.Windows.Size;

namespace Peldevio.ApplicationFramework.Common.Graphics
{
    public partial class BitmapHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(BitmapHelper));

        /// <summary>
        /// Backing field for NotificationLogicLazy; it stays null until a screen is saved as PNG.
        /// </summary>
        private NotificationLogic _notificationLogic;

        /// <summary>
        /// Win32 call that fills rect with the window's outer bounds in screen coordinates;
        /// GetScreenshotAsBmp uses it for non-maximized captures.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);

        /// <summary>
        /// Creates the notification object on first access and reuses that one instance for the
        /// rest of this helper's lifetime.
        /// </summary>
        private NotificationLogic NotificationLogicLazy
        {
            get { return _notificationLogic ?? (_notificationLogic = new NotificationLogic((Bitmap)null)); }
        }

        /// <summary>
        /// Factory method for creating a bitmap source from an image file path. Scales the bitmap to the maximum size.
        /// </summary>
        /// <param name="filePath">The path of the image</param>
        /// <param name="maxSize">The maximum allowed size</param>
        /// <returns>The newly created bitmap source</returns>
        public static BitmapSource CreateResizedBitmapSource(string filePath, System.Drawing.Size maxSize)
        {
            // Decodes the whole file, then delegates to the BitmapSource overload, which applies
            // the size limit through ResizeBitmap.
            var bitmapImage = new BitmapImage();

            using (var sourceStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                bitmapImage.BeginInit();
                // OnLoad makes EndInit read all pixel data at once, which is what lets the using
                // block close the file stream right after.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = sourceStream;
                bitmapImage.EndInit();
                bitmapImage.FreezeFreezable();
            }

            return CreateResizedBitmapSource(bitmapImage, maxSize);
        }

        /// <summary>
        /// Uses OnLoad caching and rewinds a seekable stream first; returns null if decoding fails.
        /// </summary>
        public static BitmapDecoder CreateBitmapDecoder(Stream stream)
        {
            return CreateBitmapDecoder(stream, BitmapCacheOption.OnLoad);
        }

        /// <summary>
        /// Factory method for creating a resized bitmap from an image.
        /// </summary>
        /// <param name="originalBitmap">The original bitmap that needs to be resized</param>
        /// <param name="maxSize">The maximum allowed size</param>
        /// <returns>The bitmap source that has been scaled to the max size specified</returns>
        public static BitmapSource CreateResizedBitmapSource(BitmapSource originalBitmap, System.Drawing.Size maxSize)
        {
            const string ColumnNotNullCf = "originalBitmap != null";
            Assert.IsNotNull(originalBitmap, ColumnNotNullCf);
            // The pixel size, not the DPI-dependent Width and Height, is what ResizeBitmap scales
            // against.
            var originalSize = new System.Drawing.Size(originalBitmap.PixelWidth, originalBitmap.PixelHeight);
            return ResizeBitmap(originalBitmap, maxSize, originalSize);
        }

        /// <summary>
        /// Factory method for creating a bitmap decoder from a filepath
        /// </summary>
        /// <param name="filePath">The path of the image stream</param>
        /// <returns>A bitmap decoder</returns>
        public static BitmapDecoder CreateBitmapDecoder(string filePath)
        {
            // Stays null when the path cannot be turned into a Uri or decoded; a relative path
            // makes new Uri throw, so it also yields null.
            BitmapDecoder decoder = null;
            try
            {
                decoder = BitmapDecoder.Create(new Uri(filePath), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            }
            catch (Exception e)
            {
                Log.Error("Can't create BitmapSource from filePath: " + e.Message, e);
            }

            return decoder;
        }

        /// <summary>
        /// Factory Method for creating a BitmapSource from a stream
        /// </summary>
        /// <param name="stream">The stream to use to create the image</param>
        /// <returns>The created BitmapSource (null if any error appears)</returns>
        public static BitmapSource CreateBitmapSourceFromStream(Stream stream)
        {
            return CreateBitmapSourceFromStream(stream, BitmapCacheOption.OnLoad);
        }

        /// <summary>
        /// Factory Method for creating a BitmapSource from a stream
        /// </summary>
        /// <param name="stream">The stream to use to create the image</param>
        /// <param name="bitmapCacheOption">The BitmapCacheOption to use when creating the BitmapSource</param>
        /// <returns>The created BitmapSource</returns>
        public static BitmapSource CreateBitmapSourceFromStream(Stream stream, BitmapCacheOption bitmapCacheOption)
        {
            // An unfrozen BitmapImage is needed because the CacheOption, StreamSource and decode
            // size can only be set between BeginInit and EndInit.
            var bitmapSource = new BitmapImage();
            try
            {
                // BitmapFrame.Create below reads the stream to get the pixel size, so the stream
                // is rewound before and after it and EndInit decodes from the start again; a
                // non-seekable stream is read from where it is.
                GoToStreamBeginningIfPossible(ref stream);
                bitmapSource.BeginInit();
                bitmapSource.CacheOption = bitmapCacheOption;
                bitmapSource.StreamSource = stream;
                // The decode size has to be set before EndInit; setting it afterwards has no
                // effect on this BitmapImage.
                SetSizeBasedOnOriginalSize(ParseSizeFromBitmap(BitmapFrame.Create(stream)), bitmapSource);
                GoToStreamBeginningIfPossible(ref stream);
                bitmapSource.EndInit();
                bitmapSource.FreezeFreezable();
            }
            catch (Exception e)
            {
                // Do not throw this exception.
                Log.Error("Can't create image because an exception was thrown: " + e.Message, e);
                return null;
            }

            return bitmapSource;
        }

        /// <summary>
        /// Makes the color Magenta in the bitmapSource represent transparency.
        /// </summary>
        /// <param name="opaqueBitmapSource">BitmapSource being modified.</param>
        /// <returns>BitmapSource with transparency in place where color Magenta was.</returns>
        public static BitmapSource MakeTransparent(BitmapSource opaqueBitmapSource)
        {
            // Delegates the pixel work to the modifier built with Colors.Transparent as its
            // replacement colour.
            var modifier = new ReplaceColorBitmapModifier(Colors.Transparent);

            return modifier.ModifyBitmap(opaqueBitmapSource);
        }

        /// <summary>
        /// Method for converting a 32bit or 24bit BitmapSource to CeBitmapFormat.
        /// </summary>
        /// <param name="original">BitmapSource being converted</param>
        /// <param name="hadTransparency">Indicates if the bitmap had transparency</param>
        /// <returns>CeBitmapFormat bitmap, which means the original colors except for the colors in the alpha channel (which are now either 0 or 255).</returns>
        public static BitmapSource ConvertToCETransparencyFormat(BitmapSource original, out bool hadTransparency)
        {
            // Fuchsia is passed as the colour that takes the place of transparent pixels;
            // hadTransparency reports whether any were found.
            return RemoveTransparencyAndCarryColorOver(original, Colors.Fuchsia, out hadTransparency);
        }

        /// <summary>
        /// Converts a symbol for the classic panels: the CE transparency format (transparent pixels
        /// carry the Fuchsia key colour). The flag is set when the conversion changed the symbol, that is
        /// when it had transparency; the symbol archive writes it as the symbol's transparency.
        /// </summary>
        public static BitmapSource ConvertToClassicTransparencyFormat(BitmapSource original, ref bool changed)
        {
            bool hadTransparency;
            BitmapSource result = ConvertToCETransparencyFormat(original, out hadTransparency);
            changed = hadTransparency;
            return result;
        }

        /// <summary>
        /// Creates an 8x8 black and white BitmapSource for use as a transparent image placeholder.
        /// </summary>
        /// <returns>The empty BitmapSource.</returns>
        public static BitmapSource CreateEmptyBitmapSource()
        {
            // At 1 bit per pixel, 8 pixels fit in one byte, so BytesPerPixel is really the stride:
            // 8 / 8 = 1 byte per row and a buffer of 8 rows × 1 byte = 8 bytes.
            const int Dimension = 8;
            const int Height = Dimension;
            const int BytesPerPixel = Dimension / 8;
            var pixels = new byte[Height * BytesPerPixel];

            var bitmapSource = BitmapSource.Create(
                Dimension,
                Height,
                96,
                96,
                PixelFormats.BlackWhite, BitmapPalettes.BlackAndWhite, pixels, BytesPerPixel);

            bitmapSource.FreezeFreezable();
            return bitmapSource;
        }

        /// <summary>
        /// Forces a control to re-render. This method temporarily removes the control from its parent panel.
        /// </summary>
        /// <param name="child">The control to force re-render.</param>
        public static void ForceControlRender(FrameworkElement child)
        {
            // Only children whose logical parent is a Panel are handled; any other parent, or a
            // null child, returns without doing anything.
            var parent = child != null ? child.Parent as Panel : null;
            if (parent == null)
            {
                return;
            }

            // The child is detached first because a UIElement can have only one parent at a time;
            // the temporary Border can host it only after this.
            RemoveChild(parent, child);
            var border = new Border { Child = child };
            border.Refresh();
            // Clearing the Border's child frees the element so it can be added back to the panel.
            border.Child = null;
            // Children.Add appends, so the child ends up last in the panel's Children collection,
            // not necessarily at its former index.
            AddChild(parent, child);
            parent.Refresh();
        }

        /// <summary>
        /// Fits the original aspect ratio into the max box and may scale up as well as down.
        /// Example: max 100×50 with original 400×100 gives ratio 4; 2 is not greater than 4, so the
        /// result is 100×25. Max 100×100 with original 50×200 gives ratio 0.25; 1 &gt; 0.25, so it
        /// is 25×100.
        /// </summary>
        public static Size GetNewSize(double maxWidth, double maxHeight, double originalWidth, double originalHeight)
        {
            var newSize = new Size();
            double ratio = originalWidth / originalHeight;

            // When the box is relatively wider than the image, height is the limiting side;
            // otherwise width is.
            if (maxWidth / maxHeight > ratio)
            {
                newSize = new Size(maxHeight * ratio, maxHeight);
            }
            else
            {
                newSize = new Size(maxWidth, maxWidth / ratio);
            }

            // Each side is clamped to at least 1 so a very thin image still yields a size that can
            // become a bitmap of at least one pixel.
            if (newSize.Width < 1.0)
            {
                newSize.Width = 1.0;
            }

            if (newSize.Height < 1.0)
            {
                newSize.Height = 1.0;
            }

            return newSize;
        }

        public bool IsExtensionSupported(string extension)
        {
            return SymbolConstants.IsImageExtensionSupported(extension);
        }

        /// <summary>
        /// Locks the GDI+ pixels as 32bpp ARGB, whose byte order in memory is B, G, R, A, which is
        /// why the WPF source is declared Bgra32 with no palette.
        /// </summary>
        public virtual BitmapSource ConvertBitmapToBitmapSource(Bitmap currentFrameBitmap)
        {
            var rect = new Rectangle(0, 0, currentFrameBitmap.Width, currentFrameBitmap.Height);
            BitmapData bitmapData = currentFrameBitmap.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // Stride can include row padding, so the buffer size is stride times rows, not width
            // times 4 times rows.
            int bufferSize = bitmapData.Stride * bitmapData.Height;

            var bitmapSource = BitmapSource.Create(
                currentFrameBitmap.Width,
                currentFrameBitmap.Height,
                currentFrameBitmap.HorizontalResolution,
                currentFrameBitmap.VerticalResolution,
                PixelFormats.Bgra32,
                null,
                bitmapData.Scan0,
                bufferSize,
                bitmapData.Stride);

            // The BitmapSource is built and frozen while the bits are still locked, because Scan0
            // only points at valid pixel memory between LockBits and UnlockBits.
            bitmapSource.FreezeFreezable();
            currentFrameBitmap.UnlockBits(bitmapData);
            return bitmapSource;
        }

        /// <summary>
        /// Converts a <see cref="BitmapSource"/> to a <see cref="Bitmap"/>.
        /// </summary>
        /// <param name="bitmapSource">The source from which the bitmap will be created.</param>
        /// <returns>A <see cref="Bitmap"/> or <c>null</c> if <paramref name="bitmapSource"/> is <c>null</c>.</returns>
        public Bitmap ConvertBitmapSourceToBitmap(BitmapSource bitmapSource)
        {
            // Null input gives null instead of an exception.
            if (bitmapSource == null)
            {
                return null;
            }

            Bitmap bitmap;
            // Round-trips through PNG in memory, so the alpha channel is kept.
            using (var ms = new MemoryStream())
            {
                WriteImageToStream(ms, bitmapSource);
                ms.Position = 0;
                using (var streamBitmap = new Bitmap(ms))
                {
                    // A GDI+ Bitmap built from a stream needs that stream for its whole lifetime,
                    // so it is copied into a new Bitmap before the MemoryStream is disposed.
                    bitmap = new Bitmap(streamBitmap);
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Creates a new instance of type <see cref="BitmapSource"/> using the given <paramref name="brush"/>.
        /// </summary>
        /// <param name="brush">The brush used to create the bitmap.</param>
        /// <param name="elementContainerSize">The size of the area filled with the brush</param>
        /// <param name="outputSize">Desired size of the resulting image</param>
        /// <returns>The created <see cref="BitmapSource"/>.</returns>
        public BitmapSource CreateBitmapSourceUsingBrush(System.Windows.Media.Brush brush, Size elementContainerSize, Size outputSize)
        {
            var visual = new DrawingVisual();

            using (var context = visual.RenderOpen())
            {
                // The brush fills the container-size rectangle at the origin; RenderVisualToImage
                // then scales that area to fit outputSize.
                context.DrawRectangle(brush, null, new System.Windows.Rect(0, 0, elementContainerSize.Width, elementContainerSize.Height));
            }

            return RenderVisualToImage(visual, elementContainerSize, outputSize);
        }

        /// <summary>
        /// Creates a new instance of type <see cref="BitmapSource"/> using a <see cref="VisualBrush"/>.
        /// </summary>
        /// <param name="elements">The elements used to fill the <see cref="BitmapSource"/>.</param>
        /// <param name="elementContainerSize">The size of the original Element</param>
        /// <param name="outputSize">Desired size of the output image</param>
        /// <param name="useOffset">Indicates if the offset must be considered</param>
        /// <returns>The created <see cref="BitmapSource"/>.</returns>
        public BitmapSource CreateBitmapSourceUsingVisualBrush(IEnumerable<FrameworkElement> elements, Size elementContainerSize, Size outputSize, bool? useOffset = null)
        {
            // OrderBy is stable and ascending, so elements with a higher ZIndex are drawn later
            // and end up on top, while equal ZIndex keeps the input order.
            var sortedPresenters = elements.OrderBy(Panel.GetZIndex).ToList();

            var visual = new DrawingVisual();

            using (var drawingContext = visual.RenderOpen())
            {
                foreach (var element in sortedPresenters)
                {
                    // Elements whose layout is not current are laid out first so that ActualWidth,
                    // ActualHeight and the Line geometry used below are up to date.
                    if (!element.IsMeasureValid || !element.IsArrangeValid)
                    {
                        element.UpdateLayout();
                    }

                    // Set the elements offset on the canvas to the bitmap
                    var x = 0.0;
                    var y = 0.0;

                    // Canvas offsets are read only for elements that have a visual parent; a
                    // detached element is drawn from the origin.
                    if (VisualTreeHelper.GetParent(element) != null)
                    {
                        x = Canvas.GetLeft(element);
                        y = Canvas.GetTop(element);
                    }

                    // GetLeft and GetTop return NaN and adding that in the DrawRectangle below will lead to no image being rendered
                    if (double.IsNaN(x))
                        x = 0.0;

                    if (double.IsNaN(y))
                        y = 0.0;

                    double width, height;
                    // For some reason Line does not respect the Height and Width attributes, it only respects X1, Y1, X2, Y2
                    if (element is Line)
                    {
                        // The box spans the endpoints plus three stroke thicknesses and starts one
                        // thickness before the smaller coordinate. Example: X1 = 10, X2 = 30,
                        // StrokeThickness 2 gives width 20 + 6 = 26 and x shifted by 10 − 2 = 8.
                        var line = (Line)element;
                        width = Math.Abs(line.X1 - line.X2) + 3.0 * line.StrokeThickness;
                        x += Math.Min(line.X1, line.X2) - line.StrokeThickness;
                        height = Math.Abs(line.Y1 - line.Y2) + 3.0 * line.StrokeThickness;
                        y += Math.Min(line.Y1, line.Y2) - line.StrokeThickness;
                    }
                    else
                    {
                        width = element.Width;
                        height = element.Height;
                    }

                    // With no explicit Width or Height the laid-out size is used; if that is also
                    // NaN the whole method returns null and nothing is rendered.
                    if (double.IsNaN(width) || double.IsNaN(height))
                    {
                        width = element.ActualWidth;
                        height = element.ActualHeight;

                        if (double.IsNaN(width) || double.IsNaN(height))
                        {
                            return null;
                        }
                    }

                    // Stretch.None and an absolute Viewbox take exactly the x, y, width, height
                    // region of the element, unscaled, as the brush content.
                    var visualBrush = new VisualBrush(element)
                    {
                        AutoLayoutContent = false,
                        TileMode = TileMode.None,
                        Stretch = Stretch.None,
                        ViewboxUnits = BrushMappingMode.Absolute,
                        Viewbox = new System.Windows.Rect(x, y, width, height)
                    };
                    visualBrush.FreezeFreezable();

                    // An explicit useOffset wins; otherwise the element is placed at its own
                    // offset only when its size differs from the container, and an element as
                    // large as the container fills it from the origin.
                    bool drawWithOffset = useOffset.HasValue
                        ? useOffset.Value
                        : !elementContainerSize.Equals(new Size(width, height));

                    if (drawWithOffset)
                    {
                        drawingContext.DrawRectangle(visualBrush, null, new System.Windows.Rect(x, y, width, height));
                    }
                    else
                    {
                        drawingContext.DrawRectangle(visualBrush, null, new System.Windows.Rect(0, 0, elementContainerSize.Width, elementContainerSize.Height));
                    }
                }
            }

            // Elements are rendered only after the drawing context is closed by the using block,
            // because a DrawingVisual's content is committed when it is disposed.
            return RenderVisualToImage(visual, elementContainerSize, outputSize);
        }

        public BitmapSource CreateBitmapSourceUsingVisualBrush(FrameworkElement element, double outputWidth, double outputHeight)
        {
            // Passes the element's declared Width and Height; the adjust-size overload replaces
            // them with the actual size when they are NaN.
            return CreateBitmapSourceUsingVisualBrushAdjustSize(element, element.Width, element.Height, new Size(outputWidth, outputHeight));
        }

        public BitmapSource CreateBitmapSourceUsingVisualBrushAdjustSize(FrameworkElement element, double elementWidth, double elementHeight, Size outputSize, bool? useOffset = null)
        {
            var elements = new List<FrameworkElement> { element };

            Size elementContainerSize;
            // NaN on either side, or both sides exactly zero, means no usable declared size, so
            // the laid-out ActualWidth and ActualHeight are used instead.
            if (double.IsNaN(elementWidth) || double.IsNaN(elementHeight) || (elementWidth.Equals(0.0) && elementHeight.Equals(0.0)))
            {
                elementContainerSize = new Size(element.ActualWidth, element.ActualHeight);
            }
            else
            {
                elementContainerSize = new Size(elementWidth, elementHeight);
            }

            return CreateBitmapSourceUsingVisualBrush(elements, elementContainerSize, outputSize, useOffset);
        }

        public ImageSource CreateImageSourceFromImage(System.Drawing.Image image)
        {
            // The image's own width and height are passed, so the result keeps the source's pixel
            // size.
            return ThumbnailCreator.CreateImageSource(image, image.Width, image.Height);
        }

        public void WriteImageToStream(Stream destinationStream, BitmapSource bitmapSource)
        {
            // PNG is the default format; ConvertBitmapSourceToBitmap relies on it to keep alpha.
            var encoder = new PngBitmapEncoder();
            WriteImageToStream(destinationStream, bitmapSource, encoder);
        }

        public virtual void WriteImageToStream(Stream destinationStream, BitmapSource bitmapSource, BitmapEncoder formatEncoder)
        {
            var frame = BitmapFrame.Create(bitmapSource);
            frame.FreezeFreezable();
            // The frame is appended to the encoder passed in, so each call needs an encoder that
            // has not been used for another image.
            formatEncoder.Frames.Add(frame);
            formatEncoder.Save(destinationStream);
        }

        public BitmapSource CreateBitmapSource(string imagePath)
        {
            var bitmapImage = new BitmapImage();

            using (var sourceStream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The size is read from a first decode of the stream, and Position is reset to 0
                // afterwards so the BitmapImage decodes the file from its start.
                Size originalSize = ParseSizeFromBitmap(BitmapFrame.Create(sourceStream));
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                sourceStream.Position = 0;
                bitmapImage.StreamSource = sourceStream;
                SetSizeBasedOnOriginalSize(originalSize, bitmapImage);
                bitmapImage.EndInit();
                bitmapImage.FreezeFreezable();
            }

            return bitmapImage;
        }

        public virtual bool IsSameBinaryFile(string filePath1, string filePath2)
        {
            if (!File.Exists(filePath1))
            {
                // Both paths are checked before anything is opened, so a missing file gives
                // FileNotFoundException with that path instead of an error from the comparison.
                throw new FileNotFoundException(string.Format(Texts.FileNotFound, filePath1));
            }

            if (!File.Exists(filePath2))
            {
                throw new FileNotFoundException(string.Format(Texts.FileNotFound, filePath2));
            }

            // Both files are opened read-only, and both streams stay open until the comparison
            // ends.
            using (var firstStream = new FileStream(filePath1, FileMode.Open, FileAccess.Read))
            using (var secondStream = new FileStream(filePath2, FileMode.Open, FileAccess.Read))
            {
                return AreStreamsEqual(firstStream, secondStream);
            }
        }

        /// <summary>
        /// Same conversion as the static overload but drops the transparency flag; being virtual,
        /// it can be overridden.
        /// </summary>
        public virtual BitmapSource ConvertToCETransparencyFormat(BitmapSource original)
        {
            bool hadTransparency;
            return ConvertToCETransparencyFormat(original, out hadTransparency);
        }

        public void SaveBitmapSourceToFile(BitmapSource bitmapSource, BitmapEncoder encoder, string filePath)
        {
            // FileMode.Create overwrites an existing file at filePath.
            using (var fileStream = new FileStream(filePath, FileMode.Create))
            {
                WriteImageToStream(fileStream, bitmapSource, encoder);
            }
        }

        public void SaveScreenAsPngFile(string targetPath, string screenTitle, IntPtr windowHandle, bool maximized)
        {
            // The capture is taken before the notification is shown.
            Bitmap bitmap = GetScreenshotAsBmp(windowHandle, maximized);
            if (bitmap == null)
            {
                return;
            }

            try
            {
                // The notification is shown while the PNG is written and hidden in the finally
                // block, whether the save succeeds or throws; a failed save is only logged.
                string message = string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.SavingScreen), screenTitle);
                NotificationLogicLazy.UpdateNotificationMessage(message, 3, true);
                bitmap.Save(targetPath, ImageFormat.Png);
            }
            catch (Exception e)
            {
                Log.Error("Can't save screen as png file: " + e.Message, e);
            }
            finally
            {
                NotificationLogicLazy.HideNotification();
            }
        }

        public Bitmap GetScreenshotAsBmp(IntPtr windowHandle, bool maximized)
        {
            int width;
            int height;
            int x = 0;
            int y = 0;

            // A maximized capture copies the full primary screen from its origin; otherwise the
            // window's own rectangle is copied, in screen coordinates.
            if (maximized)
            {
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                width = bounds.Width;
                height = bounds.Height;
            }
            else
            {
                var rect = new RECT();
                GetWindowRect(windowHandle, ref rect);
                // Right and bottom are exclusive edges of the Win32 rectangle, so the differences
                // give the width and height in pixels.
                width = rect.right - rect.left;
                height = rect.bottom - rect.top;
                x = rect.left;
                y = rect.top;
            }

            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                // Copies the screen area starting at x, y into the bitmap's top-left corner.
                graphics.CopyFromScreen(x, y, 0, 0, new System.Drawing.Size(width, height), CopyPixelOperation.SourceCopy);
            }

            return bitmap;
        }

        private static BitmapSource RemoveTransparencyAndCarryColorOver(BitmapSource original, Color transparencyColor, out bool hadTransparency)
        {
            // The flag is set to false first so it has a defined value on the null path as well.
            hadTransparency = false;
            if (original == null)
            {
                return null;
            }

            // The modifier reports whether the original had transparent pixels; the result is
            // frozen before it is returned.
            BitmapSource result = new RemoveTransparencyBitmapModifier(transparencyColor).ModifyBitmap(original, out hadTransparency);
            result.FreezeFreezable();
            return result;
        }

        private static void SetSizeBasedOnOriginalSize(Size originalSize, BitmapImage bitmapImage)
        {
            // Ratios of 1 or more mean the image reaches or exceeds the limit on that side.
            // Example: limit 1000×1000 and an original of 2000×500 give 2 and 0.5, so
            // DecodePixelWidth becomes 1000.
            Size maximumSize = GetMaximumImageSize();
            double widthRatio = originalSize.Width / maximumSize.Width;
            double heightRatio = originalSize.Height / maximumSize.Height;

            // An image smaller than the limit on both sides is decoded at its full size.
            if (widthRatio < 1.0 && heightRatio < 1.0)
            {
                return;
            }

            // Only one decode dimension is set, so WPF derives the other from the aspect ratio;
            // when the ratios are equal, the height is used.
            if (widthRatio > heightRatio)
            {
                bitmapImage.DecodePixelWidth = (int)maximumSize.Width;
            }
            else
            {
                bitmapImage.DecodePixelHeight = (int)maximumSize.Height;
            }
        }

        private static Size ParseSizeFromBitmap(BitmapFrame frame)
        {
            return new Size(frame.PixelWidth, frame.PixelHeight);
        }

        private static void RemoveChild(DependencyObject parent, UIElement child)
        {
            // Cases are tried from Panel to ContentControl, so a parent matching several types is
            // handled by the first case; for the single-child containers the child is removed only
            // if it is the current child.
            var panel = parent as Panel;
            if (panel != null)
            {
                panel.Children.Remove(child);
                return;
            }

            var decorator = parent as Decorator;
            if (decorator != null)
            {
                if (Equals(decorator.Child, child))
                {
                    decorator.Child = null;
                }
                return;
            }

            var contentPresenter = parent as ContentPresenter;
            if (contentPresenter != null)
            {
                if (Equals(contentPresenter.Content, child))
                {
                    contentPresenter.Content = null;
                }
                return;
            }

            var contentControl = parent as ContentControl;
            if (contentControl != null && Equals(contentControl.Content, child))
            {
                contentControl.Content = null;
            }
        }

        /// <summary>
        /// Mirrors RemoveChild with the same type order; single-child containers have their current
        /// content replaced by the child.
        /// </summary>
        private static void AddChild(DependencyObject parent, UIElement child)
        {
            var panel = parent as Panel;
            if (panel != null)
            {
                panel.Children.Add(child);
                return;
            }

            var decorator = parent as Decorator;
            if (decorator != null)
            {
                decorator.Child = child;
                return;
            }

            var contentPresenter = parent as ContentPresenter;
            if (contentPresenter != null)
            {
                contentPresenter.Content = child;
                return;
            }

            var contentControl = parent as ContentControl;
            if (contentControl != null)
            {
                contentControl.Content = child;
            }
        }

        private static BitmapSource RenderVisualToImage(DrawingVisual visual, Size elementContainerSize, Size outputSize)
        {
            // Example: container 200×100 and output 50×50 give a new size of 50×25, a scale of
            // 0.25 on both axes and a 50×25 bitmap.
            Size newSize = GetNewSize(outputSize.Width, outputSize.Height, elementContainerSize.Width, elementContainerSize.Height);
            visual.Transform = new ScaleTransform(newSize.Width / elementContainerSize.Width, newSize.Height / elementContainerSize.Height);

            // Sizes are rounded to whole pixels and rendered at 96 DPI, so one device-independent
            // unit is one pixel.
            var renderTargetBitmap = new RenderTargetBitmap((int)Math.Round(newSize.Width), (int)Math.Round(newSize.Height), 96, 96, PixelFormats.Pbgra32);
            renderTargetBitmap.Render(visual);
            renderTargetBitmap.FreezeFreezable();
            return renderTargetBitmap;
        }

        /// <summary>
        /// A negative limit on either side keeps the original scale of 1.
        /// </summary>
        private static BitmapSource ResizeBitmap(BitmapSource originalBitmap, System.Drawing.Size maxSize, System.Drawing.Size originalSize)
        {
            double scale = 1.0;

            if (maxSize.Width < 0 || maxSize.Height < 0)
            {
                return ScaleBitmap(originalBitmap, scale);
            }

            // The factor comes from the larger of the two limits only, and an equal pair uses the
            // height. Example: limit 100×50 and an original of 400×200 give 100 / 400 = 0.25, so
            // the result is 100×50; a smaller original is scaled up.
            if (maxSize.Width > maxSize.Height)
            {
                scale = (double)maxSize.Width / originalSize.Width;
            }
            else
            {
                scale = (double)maxSize.Height / originalSize.Height;
            }

            return ScaleBitmap(originalBitmap, scale);
        }

        private static BitmapSource ScaleBitmap(BitmapSource bitmap, double scale)
        {
            // The same factor is applied to both axes, so the aspect ratio is kept.
            var transformedBitmap = new TransformedBitmap(bitmap, new ScaleTransform(scale, scale));
            transformedBitmap.FreezeFreezable();
            return transformedBitmap;
        }

        private static BitmapDecoder CreateBitmapDecoder(Stream stream, BitmapCacheOption bitmapCacheOption)
        {
            // Decoding errors are logged and give null instead of an exception.
            BitmapDecoder decoder = null;
            try
            {
                GoToStreamBeginningIfPossible(ref stream);
                decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, bitmapCacheOption);
            }
            catch (Exception e)
            {
                Log.Error("Can't create BitmapDecoder from stream: " + e.Message, e);
            }

            return decoder;
        }

        private static void GoToStreamBeginningIfPossible(ref Stream stream)
        {
            // A non-seekable stream is left where it is, so the read starts at its current
            // position.
            if (stream.CanSeek && stream.Position != 0)
            {
                stream.Position = 0;
            }
        }

        private bool AreStreamsEqual(Stream firstStream, Stream secondStream)
        {
            bool result;
            try
            {
                // Both streams are rewound so the comparison starts at the first byte of each.
                GoToStreamBeginningIfPossible(ref firstStream);
                GoToStreamBeginningIfPossible(ref secondStream);
                // The comparer is created with a value of 100.0 and decides equality.
                IStreamComparer comparer = new RelaxedStreamComparer(100.0);
                result = comparer.Compare(firstStream, secondStream);
            }
            catch (IOException)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The four ints are laid out in the order Win32 RECT expects, since GetWindowRect fills
        /// the structure in that order; changing the field order would change which edges are read.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
    }
}
