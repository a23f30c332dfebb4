// Stand-in for Steema TeeChart WPF (Steema.TeeChart.WPF.TChart): the WPF chart control; the shared chart model draws on a bitmap that the control shows.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Steema.TeeChart.WPF.Drawing;

namespace Steema.TeeChart.WPF
{
    public class TChart : System.Windows.Controls.Control
    {
        public TChart()
        {
            Chart = new Chart(InvalidateVisual);
        }

        public Chart Chart { get; }

        public TextShape Header => Chart.Header;

        public Legend Legend => Chart.Legend;

        public Axes Axes => Chart.Axes;

        public Walls Walls => Chart.Walls;

        public Panel Panel => Chart.Panel;

        public Aspect Aspect => Chart.Aspect;

        public Zoom Zoom => Chart.Zoom;

        public SeriesCollection Series => Chart.Series;

        /// <summary>Asks for the chart to be drawn again.</summary>
        public void Invalidate()
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            int width = (int)Math.Ceiling(ActualWidth), height = (int)Math.Ceiling(ActualHeight);
            if (width <= 0 || height <= 0)
            {
                return;
            }

            using (var bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    Chart.Draw(graphics, new Rectangle(0, 0, width, height));
                }

                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
                try
                {
                    BitmapSource source = BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, null, data.Scan0, data.Stride * height, data.Stride);
                    drawingContext.DrawImage(source, new Rect(0, 0, width, height));
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
            }
        }
    }
}
