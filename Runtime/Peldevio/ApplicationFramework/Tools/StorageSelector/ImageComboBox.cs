/*
 * Draws combo box items by hand: for each valid item index, the SelectImage delegate may supply an
 * image, which is drawn at the item's top-left corner. The item text follows to its right,
 * vertically centred. WinForms calls OnDrawItem only in an owner-draw DrawMode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.StorageSelector
{
    public class ImageComboBox<T> : ComboBox
    {
        public Func<T, Image> SelectImage { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            e.DrawBackground();
            e.DrawFocusRectangle();
            DrawNode(e);
        }

        private void DrawNode(DrawItemEventArgs e)
        {
            // The index is -1 when there is no item to paint, such as an empty selection.
            if (e.Index < 0 || e.Index >= this.Items.Count)
            {
                return;
            }

            var node = (T)this.Items[e.Index];
            var sizeOffset = 0;
            var image = this.GetImage(node);

            if(image != null)
            {
                e.Graphics.DrawImage(image, e.Bounds.Left, e.Bounds.Top);
                sizeOffset = image.Width;
            }

            // The text starts 5 pixels past the image; with a 28-pixel image and Bounds 30 high,
            // Font 14 high, it sits at Left+33, Top+8.
            e.Graphics.DrawString(this.GetItemText(node), e.Font, new SolidBrush(e.ForeColor), e.Bounds.Left + sizeOffset + 5, e.Bounds.Top + (e.Bounds.Height - e.Font.Height) / 2);

        }

        private Image GetImage(T node)
        {
            return this.SelectImage?.Invoke(node);
        }
    }
}
