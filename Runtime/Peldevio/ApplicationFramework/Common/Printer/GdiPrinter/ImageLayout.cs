/*
 * Sizes, positions and draws a print image as one block in the flow layout. Measure and Arrange
 * both scale the image to fit the given space while keeping its aspect ratio. Arrange stores the
 * resulting on-page rectangle in _imageRect, and Draw later stretches the converted image into
 * that rectangle, so Draw depends on Arrange having run first. Only the PicturePosition.None
 * scaling mode is handled, and any other mode throws PrintException.
 */
using System;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    /// <summary>
    /// Image layout.
    /// </summary>
    public class ImageLayout : BlockLayoutElement
    {
        #region Member Variables

        private readonly IGdiWrapper _gdi;
        private readonly PrintImageToGdiConverterFactory _converterFactory;
        private readonly PrintImage _image;
        /// <summary>
        /// Set by ArrangeImage and read by Draw; before Arrange runs it is the empty default
        /// rectangle.
        /// </summary>
        private Rectangle _imageRect;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageLayout"/> class.
        /// </summary>
        /// <param name="gdiWrapper">The gdi wrapper.</param>
        /// <param name="image">The image.</param>
        public ImageLayout(IGdiWrapper gdiWrapper, PrintImage image)
            : base(gdiWrapper, image)
        {
            _converterFactory = new PrintImageToGdiConverterFactory();
            _image = image;
            _gdi = gdiWrapper;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Measures the specified available size.
        /// </summary>
        /// <param name="availableSize">Size of the available.</param>
        /// <returns> </returns>
        protected override Size Measure(Size availableSize)
        {
            switch (_image.Scaling)
            {
                case PicturePosition.None:
                    // The fitted size is computed from the unpadded available size and then passed
                    // through the base class's ApplyPadding.
                    DesiredSize = ApplyPadding(this.GetActualImageSize(availableSize));
                    break;

                default:
                    throw new PrintException("Unknown PicturePosition");
            }
            return DesiredSize;
        }

        /// <summary>
        /// Arranges the specified allocated rect.
        /// </summary>
        /// <param name="allocatedRect">The allocated rect.</param>
        /// <returns> </returns>
        protected override ILayoutElement Arrange(Rectangle allocatedRect)
        {
            switch (_image.Scaling)
            {
                case PicturePosition.None:
                    {
                        // Here padding is applied to the allocated rectangle first, and the image
                        // is then fitted into what remains.
                        var actualRect = this.ApplyPadding(allocatedRect);
                        return this.ArrangeImage(actualRect);
                    }

                default:
                    throw new PrintException("Unknown PicturePosition");
            }
        }

        /// <summary>
        /// Draws this instance.
        /// </summary>
        protected override void Draw()
        {
            using (var converter = _converterFactory.CreateConverter(_gdi, _image))
            {
                // The whole source image, from 0,0 at its native ImageSize, is stretched from the
                // converter's device context into _imageRect. The converter is disposed once the
                // copy is done, and a false return from StretchBlt becomes a PrintException.
                if (!_gdi.StretchBlt(_imageRect.Left, _imageRect.Top, _imageRect.Right - _imageRect.Left, _imageRect.Bottom - _imageRect.Top, converter.DeviceContext, 0, 0, _image.ImageSize.Width, _image.ImageSize.Height))
                    throw new PrintException("Unable to Draw image");
            }
        }

        private Size GetActualImageSize(Size availableSize)
        {
            var aspectRatio = this.GetAspectRatio(availableSize);

            // Both sides use the same factor, so the aspect ratio is kept, and the int cast
            // truncates: factor 1.5 on a 201x101 image gives 301x151.
            var width = (int)(aspectRatio * _image.ImageSize.Width);
            var height = (int)(aspectRatio * _image.ImageSize.Height);

            return new Size(width, height);
        }

        private ILayoutElement ArrangeImage(Rectangle allocatedRect)
        {
            int dx;
            var allocated = new Size(allocatedRect.Right - allocatedRect.Left, allocatedRect.Bottom - allocatedRect.Top);

            var imageSize = this.GetActualImageSize(allocated);

            switch (_image.HorizontalAlignment)
            {
                case Alignment.Left:
                    dx = 0;
                    break;

                case Alignment.Center:
                    // Centering splits the free width evenly: 500 allocated and a 300-wide image
                    // gives dx 100, and integer division drops an odd remainder. Any other
                    // alignment value is placed at the left edge, like Left.
                    dx = (allocated.Width - imageSize.Width) / 2;
                    break;

                default:
                    dx = 0;
                    break;
            }

            _imageRect = new Rectangle(allocatedRect.Left + dx, allocatedRect.Top, imageSize.Width, imageSize.Height);

            // The arranged position is kept in _imageRect, and the method returns null.
            return null;
        }

        private double GetAspectRatio(Size availableSize)
        {
            // A height of int.MaxValue is treated as unbounded, so only width limits the scale:
            // 400 wide for a 200x100 image gives factor 2 and a 400x200 result.
            if (availableSize.Height == int.MaxValue)
            {
                return (double)availableSize.Width / _image.ImageSize.Width;
            }

            var aspectWidth = (double)availableSize.Width / _image.ImageSize.Width;
            var aspectHeight = (double)availableSize.Height / _image.ImageSize.Height;

            // With both bounds, the smaller factor keeps the image inside both: 400x100 available
            // for a 200x100 image gives 2 and 1, so factor 1 and a 200x100 result.
            return Math.Min(aspectWidth, aspectHeight);
        }

        /// <summary>
        /// Clone the layout element.
        /// </summary>
        /// <returns>Layout element clone.</returns>
        protected override ILayoutElement Clone()
        {
            return new ImageLayout(m_Gdi, this._image);
        }
        #endregion
    }
}
