// Stand-in for Steema TeeChart (Steema.TeeChart.Styles; with TEECHART_WPF Steema.TeeChart.WPF.Styles with WPF colours): series types, drawing with plain System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
#if TEECHART_WPF
using Steema.TeeChart.WPF.Drawing;
using Color = System.Windows.Media.Color;
#else
using Steema.TeeChart.Drawing;
#endif

#if TEECHART_WPF
namespace Steema.TeeChart.WPF.Styles
#else
namespace Steema.TeeChart.Styles
#endif
{
    public enum VerticalAxis
    {
        Left,
        Right,
        Both
    }

#if TEECHART_WPF
    public class StringList : List<string>
    {
    }
#else
    public class StringList : System.Collections.ArrayList
    {
    }
#endif

    public class ValueList : List<double>
    {
    }

    public class ColorList : List<Color>
    {
    }

    public class Marks
    {
        public bool Visible { get; set; }
    }

    /// <summary>
    /// A series of values (with optional x values, labels and point colours) drawn against the
    /// bottom axis and its vertical axis.
    /// </summary>
    public abstract class Series
    {
        private static readonly Color[] Palette = new[] { System.Drawing.Color.Red, System.Drawing.Color.Green, System.Drawing.Color.Yellow, System.Drawing.Color.Blue, System.Drawing.Color.White, System.Drawing.Color.Gray, System.Drawing.Color.Fuchsia, System.Drawing.Color.Teal }.Select(ChartColor.Named).ToArray();
        private static int created;

        protected Series(Chart chart)
        {
            Chart = chart;
            Color = Palette[created++ % Palette.Length];
        }

        public Chart Chart { get; }

        public string Title { get; set; } = string.Empty;

        public Color Color { get; set; }

        /// <summary>
        /// Draw every point in its own colour (from Colors).
        /// </summary>
        public bool ColorEach { get; set; }

        public bool Active { get; set; } = true;

        public VerticalAxis VertAxis { get; set; } = VerticalAxis.Left;

        public StringList Labels { get; set; } = new StringList();

        public ValueList XValues { get; } = new ValueList();

        public ValueList YValues { get; } = new ValueList();

        public ColorList Colors { get; } = new ColorList();

        public Marks Marks { get; } = new Marks();

        public int Count
        {
            get { return YValues.Count; }
        }

        public int Add(double value)
        {
            return Add(value, ChartColor.Empty);
        }

        public int Add(double value, Color color)
        {
            return Add(YValues.Count, value, color);
        }

        public int Add(double x, double y)
        {
            return Add(x, y, ChartColor.Empty);
        }

        public int Add(double x, double y, Color color)
        {
            XValues.Add(x);
            YValues.Add(y);
            Colors.Add(color);
            Chart?.Invalidate();
            return YValues.Count - 1;
        }

        public void Add(Array values)
        {
            foreach (object value in values)
            {
                Add(Convert.ToDouble(value));
            }
        }

        public void Add(Array xValues, Array yValues)
        {
            int count = Math.Min(xValues.Length, yValues.Length);
            for (int i = 0; i < count; i++)
            {
                Add(Convert.ToDouble(xValues.GetValue(i)), Convert.ToDouble(yValues.GetValue(i)));
            }
        }

        public void Invalidate()
        {
            Chart?.Invalidate();
        }

        public void Clear()
        {
            XValues.Clear();
            YValues.Clear();
            Colors.Clear();
            Labels.Clear();
            Chart?.Invalidate();
        }

        /// <summary>
        /// The values the vertical axis has to show for this series.
        /// </summary>
        internal virtual IEnumerable<double> VerticalExtent()
        {
            return YValues;
        }

        internal IEnumerable<double> XValuesOrIndexes()
        {
            return XValues.Count == YValues.Count ? (IEnumerable<double>)XValues : Enumerable.Range(0, YValues.Count).Select(i => (double)i);
        }

        protected System.Drawing.Color PointColor(int index)
        {
            Color color = ColorEach && index < Colors.Count && !ChartColor.IsEmpty(Colors[index]) ? Colors[index] : Color;
            return ChartColor.ToDrawing(ChartColor.IsEmpty(color) ? Color : color);
        }

        protected PointF[] Points(Rectangle plot, Axis horizontal, Axis vertical)
        {
            double[] xs = XValuesOrIndexes().ToArray();
            var points = new PointF[YValues.Count];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new PointF(Scale(plot.Left, plot.Width, horizontal, xs[i]), plot.Bottom - Scale(0, plot.Height, vertical, YValues[i]));
            }

            return points;
        }

        protected static float Scale(int start, int length, Axis axis, double value)
        {
            double span = axis.Maximum - axis.Minimum;
            return (float)(start + (span == 0 ? 0 : (value - axis.Minimum) / span * length));
        }

        internal void Draw(Graphics graphics, Rectangle plot, Axis horizontal, Axis vertical)
        {
            if (YValues.Count == 0)
            {
                return;
            }

            GraphicsState state = graphics.Save();
            graphics.SetClip(plot);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            DrawValues(graphics, plot, horizontal, vertical);
            if (Marks.Visible)
            {
                PointF[] points = Points(plot, horizontal, vertical);
                for (int i = 0; i < points.Length; i++)
                {
                    string text = i < Labels.Count && !string.IsNullOrEmpty(Labels[i] as string) ? (string)Labels[i] : YValues[i].ToString("G4");
                    graphics.DrawString(text, System.Windows.Forms.Control.DefaultFont, Brushes.Black, points[i].X, points[i].Y - 14);
                }
            }

            graphics.Restore(state);
        }

        protected abstract void DrawValues(Graphics graphics, Rectangle plot, Axis horizontal, Axis vertical);
    }

    /// <summary>
    /// Series drawn with a line pen.
    /// </summary>
    public abstract class BaseLine : Series
    {
        protected BaseLine(Chart chart)
            : base(chart)
        {
        }

        public ChartPen LinePen { get; } = new ChartPen { Width = 1 };

        protected void DrawLine(Graphics graphics, PointF[] points)
        {
            if (points.Length < 2)
            {
                return;
            }

            using (var pen = new Pen(ChartColor.ToDrawing(Color), Math.Max(1, LinePen.Width)))
            {
                graphics.DrawLines(pen, points);
            }
        }

        protected void DrawPoints(Graphics graphics, PointF[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                using (var brush = new SolidBrush(PointColor(i)))
                {
                    graphics.FillEllipse(brush, points[i].X - 3, points[i].Y - 3, 6, 6);
                }
            }
        }

        protected void DrawArea(Graphics graphics, Rectangle plot, PointF[] points)
        {
            if (points.Length < 2)
            {
                return;
            }

            var polygon = new List<PointF> { new PointF(points[0].X, plot.Bottom) };
            polygon.AddRange(points);
            polygon.Add(new PointF(points[points.Length - 1].X, plot.Bottom));
            using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(160, ChartColor.ToDrawing(Color))))
            {
                graphics.FillPolygon(brush, polygon.ToArray());
            }

            DrawLine(graphics, points);
        }
    }

    public class Line : BaseLine
    {
        public Line(Chart chart)
            : base(chart)
        {
        }

        protected override void DrawValues(Graphics graphics, Rectangle plot, Axis horizontal, Axis vertical)
        {
            DrawLine(graphics, Points(plot, horizontal, vertical));
        }
    }

    public class FastLine : Line
    {
        public FastLine(Chart chart)
            : base(chart)
        {
        }
    }

    public class HorizLine : Line
    {
        public HorizLine(Chart chart)
            : base(chart)
        {
        }
    }

    public class Kagi : Line
    {
        public Kagi(Chart chart)
            : base(chart)
        {
        }
    }

    public class LinePoint : BaseLine
    {
        public LinePoint(Chart chart)
            : base(chart)
        {
        }

        protected override void DrawValues(Graphics graphics, Rectangle plot, Axis horizontal, Axis vertical)
        {
            PointF[] points = Points(plot, horizontal, vertical);
            DrawLine(graphics, points);
            DrawPoints(graphics, points);
        }
    }

    public class Points : BaseLine
    {
        public Points(Chart chart)
            : base(chart)
        {
        }

        protected override void DrawValues(Graphics graphics, Rectangle plot, Axis horizontal, Axis vertical)
        {
            DrawPoints(graphics, Points(plot, horizontal, vertical));
        }
    }

    public class Area : BaseLine
    {
        public Area(Chart chart)
            : base(chart)
        {
        }

        protected override void DrawValues(Graphics graphics, Rectangle plot, Axis horizontal, Axis vertical)
        {
            DrawArea(graphics, plot, Points(plot, horizontal, vertical));
        }
    }

    public class HorizArea : Area
    {
        public HorizArea(Chart chart)
            : base(chart)
        {
        }
    }

    /// <summary>
    /// Values drawn as polygon around the plot centre, one spoke per value.
    /// </summary>
    public class Radar : BaseLine
    {
        public Radar(Chart chart)
            : base(chart)
        {
        }

        protected override void DrawValues(Graphics graphics, Rectangle plot, Axis horizontal, Axis vertical)
        {
            float radius = Math.Min(plot.Width, plot.Height) / 2f;
            var centre = new PointF(plot.Left + plot.Width / 2f, plot.Top + plot.Height / 2f);
            var points = new PointF[YValues.Count + 1];
            for (int i = 0; i < YValues.Count; i++)
            {
                double angle = 2 * Math.PI * i / YValues.Count - Math.PI / 2;
                float r = Scale(0, (int)radius, vertical, YValues[i]);
                points[i] = new PointF(centre.X + (float)(r * Math.Cos(angle)), centre.Y + (float)(r * Math.Sin(angle)));
            }

            points[YValues.Count] = points[0];
            DrawLine(graphics, points);
        }
    }

    public class Bar : Series
    {
        public Bar(Chart chart)
            : base(chart)
        {
        }

        /// <summary>
        /// Bars stand on the origin 0, so the vertical axis always shows it.
        /// </summary>
        internal override IEnumerable<double> VerticalExtent()
        {
            return YValues.Concat(new[] { 0d });
        }

        /// <summary>
        /// Fraction of the space per value that a bar fills.
        /// </summary>
        protected virtual float BarFraction
        {
            get { return 0.7f; }
        }

        protected override void DrawValues(Graphics graphics, Rectangle plot, Axis horizontal, Axis vertical)
        {
            PointF[] points = Points(plot, horizontal, vertical);
            float slot = plot.Width / (float)Math.Max(1, points.Length);
            float zero = plot.Bottom - Scale(0, plot.Height, vertical, Math.Max(vertical.Minimum, Math.Min(vertical.Maximum, 0)));
            for (int i = 0; i < points.Length; i++)
            {
                float width = slot * BarFraction;
                float top = Math.Min(points[i].Y, zero);
                using (var brush = new SolidBrush(PointColor(i)))
                {
                    graphics.FillRectangle(brush, points[i].X - width / 2, top, width, Math.Abs(zero - points[i].Y));
                }
            }
        }
    }

    public class BarJoin : Bar
    {
        public BarJoin(Chart chart)
            : base(chart)
        {
        }

        protected override float BarFraction
        {
            get { return 1f; }
        }
    }

    public class Histogram : Bar
    {
        public Histogram(Chart chart)
            : base(chart)
        {
        }

        protected override float BarFraction
        {
            get { return 1f; }
        }
    }

    /// <summary>
    /// Values drawn as slices of a circle, each in its own colour.
    /// </summary>
    public class Pie : Series
    {
        public Pie(Chart chart)
            : base(chart)
        {
            ColorEach = true;
        }

        protected virtual float HolePercent
        {
            get { return 0; }
        }

        protected override void DrawValues(Graphics graphics, Rectangle plot, Axis horizontal, Axis vertical)
        {
            double total = YValues.Where(v => v > 0).Sum();
            if (total <= 0)
            {
                return;
            }

            int size = Math.Min(plot.Width, plot.Height);
            var circle = new Rectangle(plot.Left + (plot.Width - size) / 2, plot.Top + (plot.Height - size) / 2, size, size);
            float start = -90;
            for (int i = 0; i < YValues.Count; i++)
            {
                if (YValues[i] <= 0)
                {
                    continue;
                }

                float sweep = (float)(YValues[i] / total * 360);
                using (var brush = new SolidBrush(PointColor(i)))
                {
                    graphics.FillPie(brush, circle, start, sweep);
                }

                start += sweep;
            }

            if (HolePercent > 0)
            {
                int hole = (int)(size * HolePercent / 100);
                graphics.FillEllipse(Brushes.White, circle.X + (size - hole) / 2, circle.Y + (size - hole) / 2, hole, hole);
            }
        }
    }

    public class Donut : Pie
    {
        public Donut(Chart chart)
            : base(chart)
        {
        }

        protected override float HolePercent
        {
            get { return 50; }
        }
    }
}
