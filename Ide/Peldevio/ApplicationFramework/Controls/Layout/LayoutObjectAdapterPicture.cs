/*
 * Adapts a Picture to the layout editor's resizing: width and height changes are allowed only when
 * the picture stretches, and any fixedCorner value outside the listed set is resized with the
 * image's aspect ratio kept. A reference size is taken at construction and taken again each time a
 * resize ends. The proportional path scales against that reference, falling back to the picture's
 * original size when the reference value is NaN.
 */
using System;
using Peldevio.ApplicationFramework.Controls.Symbol;

namespace Peldevio.ApplicationFramework.Controls.Layout
{
    /// <summary>
    /// This class will connect the editor to the symbol.
    /// </summary>
    public class LayoutObjectAdapterPicture : LayoutObjectAdapter
    {
        private readonly Picture picture;
        /// <summary>
        /// Reference size for proportional resizing; a NaN here makes WidthDefaultOrReal and
        /// HeightDefaultOrReal use the picture's original size instead.
        /// </summary>
        private double defaultWidth;
        private double defaultHeight;

        public LayoutObjectAdapterPicture(Picture picture)
            : base(picture)
        {
            this.picture = picture;
            defaultWidth = this.picture.Width;
            defaultHeight = this.picture.Height;
        }

        #region Properties

        private double WidthDefaultOrReal
        {
            get
            {
                return (double.IsNaN(defaultWidth)) ? picture.OriginalWidth : defaultWidth;
            }
        }

        private double HeightDefaultOrReal
        {
            get
            {
                return (double.IsNaN(defaultHeight)) ? picture.OriginalHeight : defaultHeight;
            }
        }

        protected override bool IsResizing
        {
            get
            {
                return base.IsResizing;
            }

            set
            {
                if (base.IsResizing == value)
                {
                    return;
                }

                base.IsResizing = value;
                // The reference size is captured only when resizing ends, so every Resize call
                // during a drag scales from the size before the drag rather than from intermediate
                // sizes.
                if (!IsResizing)
                {
                    defaultWidth = picture.Width;
                    defaultHeight = picture.Height;
                }
            }
        }

        #endregion

        #region Public methods

        protected override bool IsWidthChangeAllowed(Corner fixedCorner)
        {
            // A picture that doesn't stretch refuses every width change, whatever the fixed
            // corner.
            return (picture.Stretch) ? base.IsWidthChangeAllowed(fixedCorner) : false;
        }

        protected override bool IsHeightChangeAllowed(Corner fixedCorner)
        {
            return (picture.Stretch) ? base.IsHeightChangeAllowed(fixedCorner) : false;
        }

        protected override void Resize(double width, double height, Corner fixedCorner)
        {
            // These fixed corners go straight to the base resize with no aspect correction.
            if (fixedCorner == Corner.Center || fixedCorner == Corner.Corner || fixedCorner == Corner.Top || fixedCorner == Corner.Left
                || fixedCorner == Corner.Right || fixedCorner == Corner.Bottom)
            {
                base.Resize(width, height, fixedCorner);
                return;
            }

            ResizeKeepingProportions(width, height, fixedCorner);
        }

        #endregion

        private void ResizeKeepingProportions(double width, double height, Corner fixedCorner)
        {
            // The dimension that changed most decides the size; the other one is
            // calculated to maintain constant proportions on the image.
            double tempWidth = Math.Max(WidthDefaultOrReal, 1);
            double tempHeight = Math.Max(HeightDefaultOrReal, 1);
            double widthRatio = width / tempWidth;
            double heightRatio = height / tempHeight;
            // Example: reference 200x100, requested 300x120: widthRatio 1.5 beats heightRatio 1.2,
            // so height becomes 100/200*300 = 150, giving 300x150.
            if (widthRatio > heightRatio)
            {
                height = tempHeight / tempWidth * width;
            }
            else
            {
                width = tempWidth / tempHeight * height;
            }

            base.Resize(width, height, fixedCorner);
        }
    }
}
