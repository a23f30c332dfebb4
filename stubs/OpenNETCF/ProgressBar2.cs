// Stand-in for OpenNETCF.Windows.Forms.ProgressBar2 (with DrawStyle and GradientStyle): a progress bar drawn in a solid or gradient bar colour.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public enum DrawStyle
    {
        Solid,
        Gradient
    }

    /// <summary>Where the gradient runs: from the left edge to the right, or from the middle out to both edges.</summary>
    public enum GradientStyle
    {
        Left,
        Middle
    }

    public class ProgressBar2 : Control
    {
        private int minimum;
        private int maximum = 100;
        private int value;
        private Color barColor = SystemColors.Highlight;
        private Color barGradientColor = SystemColors.Highlight;
        private BorderStyle borderStyle = BorderStyle.FixedSingle;
        private DrawStyle drawStyle = DrawStyle.Solid;
        private GradientStyle gradientStyle = GradientStyle.Left;
        private bool showValueText;
        private bool showPercentValueText;

        public ProgressBar2()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public int Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                if (maximum < minimum) maximum = minimum;
                if (this.value < minimum) this.value = minimum;
                Invalidate();
            }
        }

        public int Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                if (minimum > maximum) minimum = maximum;
                if (this.value > maximum) this.value = maximum;
                Invalidate();
            }
        }

        public int Value
        {
            get { return value; }
            set
            {
                if (value < minimum || value > maximum)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Value must lie between Minimum and Maximum.");
                }

                this.value = value;
                Invalidate();
            }
        }

        public Color BarColor
        {
            get { return barColor; }
            set { barColor = value; Invalidate(); }
        }

        public Color BarGradientColor
        {
            get { return barGradientColor; }
            set { barGradientColor = value; Invalidate(); }
        }

        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; Invalidate(); }
        }

        public DrawStyle DrawStyle
        {
            get { return drawStyle; }
            set { drawStyle = value; Invalidate(); }
        }

        public GradientStyle GradientStyle
        {
            get { return gradientStyle; }
            set { gradientStyle = value; Invalidate(); }
        }

        /// <summary>Shows the value as text in the bar.</summary>
        public bool ShowValueText
        {
            get { return showValueText; }
            set { showValueText = value; Invalidate(); }
        }

        /// <summary>Shows the value as a percentage of the range in the bar.</summary>
        public bool ShowPercentValueText
        {
            get { return showPercentValueText; }
            set { showPercentValueText = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var graphics = e.Graphics;
            var bounds = ClientRectangle;
            using (var background = new SolidBrush(BackColor))
            {
                graphics.FillRectangle(background, bounds);
            }

            int range = maximum - minimum;
            int width = range <= 0 ? 0 : (int)((long)bounds.Width * (value - minimum) / range);
            if (width > 0 && bounds.Height > 0)
            {
                var bar = new Rectangle(bounds.X, bounds.Y, width, bounds.Height);
                if (drawStyle == DrawStyle.Gradient)
                {
                    using (var brush = new LinearGradientBrush(new Rectangle(bounds.X, bounds.Y, Math.Max(1, bounds.Width), bounds.Height), barColor, barGradientColor, LinearGradientMode.Horizontal))
                    {
                        if (gradientStyle == GradientStyle.Middle)
                        {
                            // From the bar colour at both edges to the gradient colour in the middle.
                            var blend = new ColorBlend { Colors = new[] { barColor, barGradientColor, barColor }, Positions = new[] { 0f, 0.5f, 1f } };
                            brush.InterpolationColors = blend;
                        }

                        graphics.FillRectangle(brush, bar);
                    }
                }
                else
                {
                    using (var brush = new SolidBrush(barColor))
                    {
                        graphics.FillRectangle(brush, bar);
                    }
                }
            }

            string text = null;
            if (showPercentValueText)
            {
                text = (range <= 0 ? 0 : (value - minimum) * 100 / range).ToString(CultureInfo.CurrentCulture) + "%";
            }
            else if (showValueText)
            {
                text = value.ToString(CultureInfo.CurrentCulture);
            }

            if (text != null)
            {
                TextRenderer.DrawText(graphics, text, Font, bounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            if (borderStyle != BorderStyle.None)
            {
                ControlPaint.DrawBorder(graphics, bounds, ForeColor, borderStyle == BorderStyle.Fixed3D ? ButtonBorderStyle.Inset : ButtonBorderStyle.Solid);
            }

            base.OnPaint(e);
        }
    }
}
