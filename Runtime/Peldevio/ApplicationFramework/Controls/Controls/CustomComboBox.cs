using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// A combo box that draws its items itself, so they can be as high as a finger needs (ItemHeight).
    /// </summary>
    public class CustomComboBox : System.Windows.Forms.ComboBox
    {
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }

            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
