using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.DateTimePicker
{
    public class DummyControl : Control
    {
        public DummyControl()
        {
            this.BackColor = Color.White;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(new SolidBrush(Color.White), new Rectangle(this.Left, this.Top, this.Width, this.Height));   //some times pages are not properly refreshed so we force this
        }
    }
}
