using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    public partial class ActionMenuControl
    {
        /// <summary>
        /// Adds a group's or item's symbol to an image list. A symbol at least as large as the list's
        /// images is added as it is and keeps its own transparency; a smaller one is drawn centred
        /// on the scratch bitmap, over the colour that stands for transparent (a transparent
        /// symbol's Fuchsia corner, else transparent; an opaque symbol gets a colour no picture
        /// uses), and the list then makes that colour transparent.
        /// </summary>
        private void AddSymbolToImageList(Bitmap symbol, Graphics scratchGraphics, Bitmap scratchBitmap, bool transparent, ImageList imageList, Action<bool> autoTransparentAssigner)
        {
            var imageSize = new Size(this.ImageWidth, this.ImageHeight);
            bool isSmaller = symbol.Size.Width < imageSize.Width || symbol.Size.Height < imageSize.Height;

            if (!isSmaller)
            {
                autoTransparentAssigner(transparent);
                imageList.Images.Add(symbol);
                return;
            }

            Color transparentColor;
            if (!transparent)
            {
                transparentColor = Color.FromArgb(1, 2, 3);
            }
            else if (symbol.GetPixel(0, 0).ToArgb() == Color.Fuchsia.ToArgb())
            {
                transparentColor = Color.Fuchsia;
            }
            else
            {
                transparentColor = Color.Transparent;
            }

            scratchGraphics.Clear(transparentColor);

            var symbolRectangle = new Rectangle(imageSize.Width / 2 - symbol.Size.Width / 2, imageSize.Height / 2 - symbol.Size.Height / 2, symbol.Size.Width, symbol.Size.Height);
            scratchGraphics.DrawImage(symbol, symbolRectangle, new Rectangle(0, 0, symbol.Size.Width, symbol.Size.Height), GraphicsUnit.Pixel);

            imageList.Images.Add((Bitmap)scratchBitmap.Clone());

            autoTransparentAssigner(true);
        }
    }
}
