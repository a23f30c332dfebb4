/*
 * Draws an action item's icon centered in its list cell, and uses the transparent drawing path
 * when the row's bound data is an IActionItem whose SymbolTransparent is set. DrawContent hands
 * off to DrawContentInternal, which gets the image, sizes and centers the target rectangle, then
 * picks the drawing call based on IsSymbolTransparent.
 */
namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    using Resco.Controls.AdvancedList;
    using System.Drawing;
    using Peldevio.ApplicationFramework.Controls.Extensions;

    /// <summary>
    /// Icon cell that draws the symbol of an <see cref="IActionItem"/>.
    /// </summary>
    public class ActionItemIconCellCF : IconCell
    {
        /// <summary>
        /// Ctor. Default.
        /// Creates instance of <see cref="ActionItemIconCellCF"/>.
        /// </summary>
        public ActionItemIconCellCF()
        {

        }

        /// <summary>
        /// Creates instance of <see cref="ActionItemIconCellCF"/>.
        /// </summary>
        /// <param name="cell"></param>
        public ActionItemIconCellCF(Resco.Controls.AdvancedList.IconCell cell)
            : base(cell)
        {

        }

        private bool IsSymbolTransparent()
        {
            // A row that is not a BoundRow, or whose Data is not an IActionItem, counts as opaque.
            BoundRow _row = CurrentRow as BoundRow;
            if (_row == null)
            {
                return false;
            }

            IActionItem _item = _row.Data as IActionItem;
            if (_item == null)
            {
                return false;
            }

            return _item.SymbolTransparent;
        }

        ///<exclude/>
        protected override void DrawContent(Graphics gr, Rectangle drawbounds, object data)
        {
            DrawContentInternal(gr, drawbounds, data);
        }

        ///<exclude/>
        protected void DrawContentInternal(Graphics gr, Rectangle drawbounds, object data)
        {
            Image _image = GetImage(data);

            // When there is no image, nothing is drawn for this cell.
            if (_image == null)
            {
                return;
            }

            Rectangle _pal = _image.InnerRectangle();

            bool _istransparent = IsSymbolTransparent();

            // The sizes are read before drawbounds changes, so the centering offset below uses the
            // cell's original size.
            double _drawboundswidth = drawbounds.Width;
            double _imagewidth = _image.Width;

            double _drawboundsheight = drawbounds.Height;
            double _imagebodyheight = _image.Height;

            // If either side of the cell is larger than the image, both sides take the image size;
            // for example, a 40x30 cell and a 16x16 image give 16x16.
            if (_drawboundswidth > _imagewidth || _drawboundsheight > _imagebodyheight)
            {
                drawbounds.Width = (int)_imagewidth;
                drawbounds.Height = (int)_imagebodyheight;
            }

            // In that example the offset is (20-8, 15-8) = (12, 7); an image larger than the cell
            // is not resized and gets a negative offset.
            drawbounds.Offset(
                (int)(_drawboundswidth / 2.0 - (_imagewidth / 2.0)),
                (int)(_drawboundsheight / 2.0 - (_imagebodyheight / 2.0)));

            if (_istransparent)
            {
                // The image is copied into a new Bitmap, which is disposed as soon as it has been
                // drawn.
                using (Bitmap _img = new Bitmap(_image))
                {
                    gr.DrawImageTransparent(_img, drawbounds, _pal);
                }
            }
            else
            {
                gr.DrawImage(_image, drawbounds, _pal, GraphicsUnit.Pixel);
            }
        }
    }
}
