/*
 * Draws a list cell's icon at its natural size, centred in the cell, using the image GetImage
 * gives for the cell data. When the bound row's data is an IActionItem, _TransparentBitmaps uses
 * it to decide whether the icon takes the transparent draw path.
 */
using Peldevio.ApplicationFramework.Controls.Extensions;
using Resco.Controls.AdvancedList;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    public class ActionItemIconCell : IconCell
    {
        public ActionItemIconCell()
        {
        }

        public ActionItemIconCell(IconCell cell)
            : base(cell)
        {
        }

        /// <summary>
        /// Returns false unless the current row is a BoundRow whose Data is an IActionItem;
        /// otherwise returns that item's SymbolTransparent flag.
        /// </summary>
        private bool _TransparentBitmaps()
        {
            var row = CurrentRow as Resco.Controls.AdvancedList.BoundRow;
            if (row == null)
                return false;

            var item = row.Data as IActionItem;
            if (item == null)
                return false;

            return item.SymbolTransparent;
        }

        protected override void DrawContent(Graphics gr, Rectangle drawbounds, object data)
        {
            DrawContentInternal(gr, drawbounds, data);
        }

        protected void DrawContentInternal(Graphics gr, Rectangle drawbounds, object data)
        {
            var img = GetImage(data);
            if (img == null)
                return;

            var cutrect = img.InnerRectangle();
            var drawTransparent = _TransparentBitmaps();

            double cellwidth = drawbounds.Width;
            double imgwidth = img.Width;
            double cellheight = drawbounds.Height;
            double imgheight = img.Height;

            // If either dimension is larger, both bounds shrink to the image; e.g. a 48x24 cell
            // with a 32x32 image gives 32x32 bounds offset by (8,-4), overhanging the cell by 4
            // pixels top and bottom.
            if (cellwidth > imgwidth || cellheight > imgheight)
            {
                drawbounds.Width = (int)imgwidth;
                drawbounds.Height = (int)imgheight;
            }

            // When the cell is larger, bounds already match the image, so offset centres it; e.g.
            // 48x48 cell, 32x32 image gives offset (8,8). When the cell is smaller in both
            // dimensions, bounds stay cell-sized and the offset is zero.
            drawbounds.Offset((int)((cellwidth - drawbounds.Width) / 2), (int)((cellheight - drawbounds.Height) / 2));

            if (drawTransparent)
            {
                // A new Bitmap copy of the image is drawn, then disposed right after.
                using (var image = new Bitmap(img))
                {
                    gr.DrawImageTransparent(image, drawbounds, cutrect);
                }
            }
            else
                gr.DrawImage(img, drawbounds, cutrect, GraphicsUnit.Pixel);
        }
    }
}
