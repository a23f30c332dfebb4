// Stand-in for Steema TeeChart (Steema.TeeChart, .Drawing, .Pocket; with TEECHART_WPF the same model as Steema.TeeChart.WPF, .WPF.Drawing with WPF colours): the chart model and control, drawing with plain System.Drawing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
#if TEECHART_WPF
using Steema.TeeChart.WPF.Drawing;
using Steema.TeeChart.WPF.Styles;
using Color = System.Windows.Media.Color;
#else
using Steema.TeeChart.Drawing;
using Steema.TeeChart.Styles;
#endif

#if TEECHART_WPF
namespace Steema.TeeChart.WPF.Drawing
#else
namespace Steema.TeeChart.Drawing
#endif
{
    public enum BevelStyles
    {
        None,
        Lowered,
        Raised
    }

    public class ChartFont
    {
        public ChartFont(Chart chart, Font font)
        {
            Chart = chart;
            Name = font.Name;
            Size = (int)Math.Round(font.Size);
            Bold = font.Bold;
            Italic = font.Italic;
        }

        public Chart Chart { get; }

        public string Name { get; set; }

#if TEECHART_WPF
        public double Size { get; set; }
#else
        public int Size { get; set; }
#endif

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public bool Underline { get; set; }

        public Color Color { get; set; } = ChartColor.Named(System.Drawing.Color.Black);

        internal Font ToFont()
        {
            return new Font(Name, (float)Math.Max(1, Size), (Bold ? FontStyle.Bold : FontStyle.Regular) | (Italic ? FontStyle.Italic : FontStyle.Regular) | (Underline ? FontStyle.Underline : FontStyle.Regular));
        }
    }

    public class Shape
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>The colours the model uses, as the build's colour type (System.Drawing, or WPF's with TEECHART_WPF), and their System.Drawing form for drawing.</summary>
    internal static class ChartColor
    {
#if TEECHART_WPF
        internal static readonly Color Empty = default(Color);
        internal static Color Named(System.Drawing.Color color) => Color.FromArgb(color.A, color.R, color.G, color.B);
        internal static System.Drawing.Color ToDrawing(Color color) => IsEmpty(color) ? System.Drawing.Color.Empty : System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        internal static bool IsEmpty(Color color) => color == default(Color);
#else
        internal static readonly Color Empty = Color.Empty;
        internal static Color Named(Color color) => color;
        internal static Color ToDrawing(Color color) => color;
        internal static bool IsEmpty(Color color) => color.IsEmpty;
#endif
    }

    public class ChartPen
    {
        public bool Visible { get; set; } = true;

        public Color Color { get; set; } = ChartColor.Named(System.Drawing.Color.Black);

        public int Width { get; set; } = 1;
    }
}

#if TEECHART_WPF
namespace Steema.TeeChart.WPF
#else
namespace Steema.TeeChart
#endif
{
    public class TextShape : Shape
    {
        internal TextShape(Chart chart)
        {
            Font = new ChartFont(chart, Control.DefaultFont);
        }

        public string Text { get; set; } = string.Empty;

        public ChartFont Font { get; set; }
    }

    public class Legend
    {
        internal Legend(Chart chart)
        {
            Font = new ChartFont(chart, Control.DefaultFont);
        }

        public bool Visible { get; set; } = true;

        public ChartFont Font { get; set; }
    }

    public class Grid : ChartPen
    {
        public Grid()
        {
            Color = ChartColor.Named(System.Drawing.Color.LightGray);
        }
    }

    public class AxisLabels
    {
        internal AxisLabels(Chart chart)
        {
            Font = new ChartFont(chart, Control.DefaultFont);
        }

        public bool Visible { get; set; } = true;

        public ChartFont Font { get; set; }
    }

    /// <summary>
    /// An axis: its range is computed from the series (Automatic) or set; Scroll moves it.
    /// </summary>
    public class Axis
    {
        private double minimum;
        private double maximum = 1;

        internal Axis(Chart chart, bool horizontal)
        {
            Horizontal = horizontal;
            Labels = new AxisLabels(chart);
            Title = new TextShape(chart) { Text = string.Empty };
        }

        internal bool Horizontal { get; }

        public bool Visible { get; set; } = true;

        public bool Automatic { get; set; } = true;

        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; Automatic = false; }
        }

        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; Automatic = false; }
        }

        /// <summary>
        /// Percent of the range left free below and above the data.
        /// </summary>
        public double MinimumOffset { get; set; }

        public double MaximumOffset { get; set; }

        public Grid Grid { get; } = new Grid();

        public Grid MinorGrid { get; } = new Grid { Visible = false };

        public ChartPen AxisPen { get; } = new ChartPen();

        public ChartPen Ticks { get; } = new ChartPen();

        public ChartPen MinorTicks { get; } = new ChartPen();

        public AxisLabels Labels { get; }

        public TextShape Title { get; }

        /// <summary>
        /// Moves the axis range by the given amount (a percentage of the range when not absolute).
        /// </summary>
        public void Scroll(double offset, bool checkLimits)
        {
            double delta = offset * (maximum - minimum) / 100d;
            minimum += delta;
            maximum += delta;
            Automatic = false;
        }

        internal void Fit(double low, double high)
        {
            if (!Automatic)
            {
                return;
            }

            if (double.IsNaN(low) || double.IsInfinity(low) || low == high)
            {
                low = double.IsNaN(low) || double.IsInfinity(low) ? 0 : low - 1;
                high = low + 2;
            }

            double span = high - low;
            minimum = low - span * MinimumOffset / 100d;
            maximum = high + span * MaximumOffset / 100d;
        }

        internal void SetZoomedRange(double low, double high)
        {
            minimum = low;
            maximum = high;
        }
    }

    public class Axes
    {
        private readonly Axis[] all;

        internal Axes(Chart chart)
        {
            Left = new Axis(chart, false);
            Right = new Axis(chart, false) { Visible = false };
            Bottom = new Axis(chart, true);
            Top = new Axis(chart, true) { Visible = false };
            all = new[] { Left, Top, Right, Bottom };
        }

        public Axis Left { get; }

        public Axis Right { get; }

        public Axis Bottom { get; }

        public Axis Top { get; }

        public int Count
        {
            get { return all.Length; }
        }

        public Axis this[int index]
        {
            get { return all[index]; }
        }
    }

    public class Wall
    {
        public Color Color { get; set; } = ChartColor.Named(System.Drawing.Color.White);

        public bool Visible { get; set; } = true;
    }

    public class Walls
    {
        public Wall Left { get; } = new Wall();

        public Wall Bottom { get; } = new Wall();

        public Wall Back { get; } = new Wall();
    }

    public class Panel
    {
        public bool Visible { get; set; } = true;

        public int BevelWidth { get; set; } = 2;

        public BevelStyles BevelOuter { get; set; } = BevelStyles.Raised;

        public Color Color { get; set; } = ChartColor.Named(SystemColors.Control);
    }

    public class Aspect
    {
        public bool View3D { get; set; }

        public int Perspective { get; set; }

        public bool Orthogonal { get; set; } = true;

        public int Elevation { get; set; }

        public int Rotation { get; set; }
    }

    /// <summary>
    /// Zooming narrows the axes around their centre by a percentage; Undo returns to automatic ranges.
    /// </summary>
    public class Zoom
    {
        private readonly Chart chart;

        internal Zoom(Chart chart)
        {
            this.chart = chart;
        }

        public bool Zoomed { get; private set; }

        public void ZoomPercent(double percent)
        {
            if (percent <= 0)
            {
                return;
            }

            foreach (Axis axis in new[] { chart.Axes.Left, chart.Axes.Right, chart.Axes.Bottom })
            {
                double centre = (axis.Minimum + axis.Maximum) / 2;
                double half = (axis.Maximum - axis.Minimum) / 2 * 100d / percent;
                axis.SetZoomedRange(centre - half, centre + half);
                axis.Automatic = false;
            }

            Zoomed = true;
            chart.Invalidate();
        }

        public void Undo()
        {
            foreach (Axis axis in new[] { chart.Axes.Left, chart.Axes.Right, chart.Axes.Bottom })
            {
                axis.Automatic = true;
            }

            Zoomed = false;
            chart.Invalidate();
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        private readonly Chart chart;

        internal SeriesCollection(Chart chart)
        {
            this.chart = chart;
        }

        protected override void InsertItem(int index, Series item)
        {
            base.InsertItem(index, item);
            chart.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            chart.Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            chart.Invalidate();
        }
    }

    /// <summary>
    /// The chart model: title, legend, axes, walls and series; draws itself on a graphics.
    /// </summary>
    public class Chart
    {
        private readonly Action invalidate;

        internal Chart(Action invalidate)
        {
            this.invalidate = invalidate;
            Header = new TextShape(this) { Text = "TeeChart" };
            Legend = new Legend(this);
            Axes = new Axes(this);
            Zoom = new Zoom(this);
            Series = new SeriesCollection(this);
        }

        public TextShape Header { get; }

        public Legend Legend { get; }

        public Axes Axes { get; }

        public Walls Walls { get; } = new Walls();

        public Panel Panel { get; } = new Panel();

        public Aspect Aspect { get; } = new Aspect();

        public Zoom Zoom { get; }

        public SeriesCollection Series { get; }

        public void Invalidate()
        {
            invalidate?.Invoke();
        }

        public void Draw(Graphics graphics, Rectangle bounds)
        {
            if (Panel.Visible)
            {
                using (var brush = new SolidBrush(ChartColor.ToDrawing(Panel.Color)))
                {
                    graphics.FillRectangle(brush, bounds);
                }

                if (Panel.BevelOuter != BevelStyles.None && Panel.BevelWidth > 0)
                {
                    ControlPaint.DrawBorder3D(graphics, bounds, Panel.BevelOuter == BevelStyles.Raised ? Border3DStyle.Raised : Border3DStyle.Sunken);
                }
            }

            Rectangle area = Rectangle.Inflate(bounds, -8, -8);
            if (Header.Visible && !string.IsNullOrEmpty(Header.Text))
            {
                using (Font font = Header.Font.ToFont())
                {
                    int height = TextRenderer.MeasureText(Header.Text, font).Height;
                    TextRenderer.DrawText(graphics, Header.Text, font, new Rectangle(area.X, area.Y, area.Width, height), ChartColor.ToDrawing(Header.Font.Color), TextFormatFlags.HorizontalCenter);
                    area = new Rectangle(area.X, area.Y + height + 4, area.Width, area.Height - height - 4);
                }
            }

            List<Series> visible = Series.Where(s => s.Active).ToList();
            if (Legend.Visible && visible.Count > 0)
            {
                using (Font font = Legend.Font.ToFont())
                {
                    int width = visible.Max(s => TextRenderer.MeasureText(s.Title ?? string.Empty, font).Width) + 24;
                    var legend = new Rectangle(area.Right - width, area.Y, width, visible.Count * (font.Height + 2) + 4);
                    graphics.FillRectangle(Brushes.White, legend);
                    graphics.DrawRectangle(Pens.Gray, legend);
                    for (int i = 0; i < visible.Count; i++)
                    {
                        int y = legend.Y + 2 + i * (font.Height + 2);
                        using (var brush = new SolidBrush(ChartColor.ToDrawing(visible[i].Color)))
                        {
                            graphics.FillRectangle(brush, legend.X + 4, y + 2, 12, font.Height - 4);
                        }

                        TextRenderer.DrawText(graphics, visible[i].Title, font, new Point(legend.X + 20, y), ChartColor.ToDrawing(Legend.Font.Color));
                    }

                    area = new Rectangle(area.X, area.Y, area.Width - width - 4, area.Height);
                }
            }

            Rectangle plot = Rectangle.Inflate(area, -20, -12);
            if (plot.Width <= 0 || plot.Height <= 0)
            {
                return;
            }

            FitAxes(visible);
            if (Walls.Back.Visible)
            {
                using (var brush = new SolidBrush(ChartColor.ToDrawing(Walls.Back.Color)))
                {
                    graphics.FillRectangle(brush, plot);
                }
            }

            DrawGrid(graphics, plot, Axes.Left, false);
            DrawGrid(graphics, plot, Axes.Bottom, true);

            foreach (Series series in visible)
            {
                series.Draw(graphics, plot, Axes.Bottom, series.VertAxis == VerticalAxis.Right ? Axes.Right : Axes.Left);
            }

            DrawAxisLine(graphics, plot, Axes.Left, new Point(plot.Left, plot.Top), new Point(plot.Left, plot.Bottom));
            DrawAxisLine(graphics, plot, Axes.Right, new Point(plot.Right, plot.Top), new Point(plot.Right, plot.Bottom));
            DrawAxisLine(graphics, plot, Axes.Bottom, new Point(plot.Left, plot.Bottom), new Point(plot.Right, plot.Bottom));
        }

        private void FitAxes(List<Series> visible)
        {
            IEnumerable<Series> left = visible.Where(s => s.VertAxis != VerticalAxis.Right && !(s is Pie));
            IEnumerable<Series> right = visible.Where(s => s.VertAxis == VerticalAxis.Right && !(s is Pie));
            Fit(Axes.Left, left.SelectMany(s => s.VerticalExtent()));
            Fit(Axes.Right, right.SelectMany(s => s.VerticalExtent()));
            Fit(Axes.Bottom, visible.Where(s => !(s is Pie)).SelectMany(s => s.XValuesOrIndexes()));
        }

        private static void Fit(Axis axis, IEnumerable<double> values)
        {
            double[] all = values.ToArray();
            axis.Fit(all.Length == 0 ? 0 : all.Min(), all.Length == 0 ? 1 : all.Max());
        }

        private static void DrawGrid(Graphics graphics, Rectangle plot, Axis axis, bool horizontal)
        {
            if (!axis.Visible || !axis.Grid.Visible)
            {
                return;
            }

            using (var pen = new Pen(ChartColor.ToDrawing(axis.Grid.Color), axis.Grid.Width))
            using (Font font = axis.Labels.Font.ToFont())
            {
                for (int i = 0; i <= 5; i++)
                {
                    double value = axis.Minimum + (axis.Maximum - axis.Minimum) * i / 5;
                    if (horizontal)
                    {
                        int x = plot.Left + plot.Width * i / 5;
                        graphics.DrawLine(pen, x, plot.Top, x, plot.Bottom);
                        if (axis.Labels.Visible)
                        {
                            TextRenderer.DrawText(graphics, value.ToString("G4"), font, new Point(x - 8, plot.Bottom + 2), System.Drawing.Color.Black);
                        }
                    }
                    else
                    {
                        int y = plot.Bottom - plot.Height * i / 5;
                        graphics.DrawLine(pen, plot.Left, y, plot.Right, y);
                        if (axis.Labels.Visible)
                        {
                            TextRenderer.DrawText(graphics, value.ToString("G4"), font, new Rectangle(plot.Left - 40, y - font.Height / 2, 38, font.Height), System.Drawing.Color.Black, TextFormatFlags.Right);
                        }
                    }
                }
            }
        }

        private static void DrawAxisLine(Graphics graphics, Rectangle plot, Axis axis, Point from, Point to)
        {
            if (!axis.Visible || !axis.AxisPen.Visible)
            {
                return;
            }

            using (var pen = new Pen(ChartColor.ToDrawing(axis.AxisPen.Color), axis.AxisPen.Width))
            {
                graphics.DrawLine(pen, from, to);
            }
        }
    }
}

#if !TEECHART_WPF
namespace Steema.TeeChart.Pocket
{
    /// <summary>
    /// The chart control: its Chart draws on every paint (or on a given graphics through Draw).
    /// </summary>
    public class TChart : Control
    {
        public TChart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Chart = new Chart(Invalidate);
        }

        public Chart Chart { get; }

        public TextShape Header
        {
            get { return Chart.Header; }
        }

        public Legend Legend
        {
            get { return Chart.Legend; }
        }

        public Axes Axes
        {
            get { return Chart.Axes; }
        }

        public Walls Walls
        {
            get { return Chart.Walls; }
        }

        public Steema.TeeChart.Panel Panel
        {
            get { return Chart.Panel; }
        }

        public Aspect Aspect
        {
            get { return Chart.Aspect; }
        }

        public Zoom Zoom
        {
            get { return Chart.Zoom; }
        }

        public SeriesCollection Series
        {
            get { return Chart.Series; }
        }

        /// <summary>
        /// Draws the chart over the control's whole area on the given graphics.
        /// </summary>
        public void Draw(Graphics graphics)
        {
            Chart.Draw(graphics, new Rectangle(0, 0, Width, Height));
        }

        /// <summary>
        /// Asks for a repaint of the control.
        /// </summary>
        public virtual void DoInvalidate()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics);
            base.OnPaint(e);
        }
    }
}
#endif
