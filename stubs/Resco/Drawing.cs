// Stand-in for Resco.Drawing / Resco.Core.Drawing (Resco mobile controls): gradient colours and drawing settings.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Resco.Drawing
{
    public enum FillDirection
    {
        ToRight = 0,
        ToBottom = 1,
        Horizontal = ToRight,
        Vertical = ToBottom
    }

    /// <summary>
    /// A two- or four-stop gradient, painted left to right or top to bottom.
    /// </summary>
    public class GradientColor
    {
        public GradientColor(Color startColor, Color endColor, FillDirection fillDirection)
            : this(startColor, Color.Empty, Color.Empty, endColor, 50, 50, fillDirection)
        {
        }

        public GradientColor(Color startColor, Color middleColor1, Color middleColor2, Color endColor, int startOffset, int endOffset, FillDirection fillDirection)
        {
            StartColor = startColor;
            MiddleColor1 = middleColor1;
            MiddleColor2 = middleColor2;
            EndColor = endColor;
            StartOffset = startOffset;
            EndOffset = endOffset;
            FillDirection = fillDirection;
        }

        public Color StartColor { get; set; }

        public Color MiddleColor1 { get; set; }

        public Color MiddleColor2 { get; set; }

        public Color EndColor { get; set; }

        /// <summary>
        /// Percentages (0-100) of the extent at which the two middle colours sit.
        /// </summary>
        public int StartOffset { get; set; }

        public int EndOffset { get; set; }

        public FillDirection FillDirection { get; set; }

        public void DrawGradient(Graphics graphics, Rectangle rectangle)
        {
            GradientPainter.Fill(graphics, rectangle, StartColor, MiddleColor1, MiddleColor2, EndColor, StartOffset, EndOffset, FillDirection == FillDirection.ToBottom);
        }
    }

    /// <summary>
    /// Fills rectangles with the gradients of all the Resco control sets.
    /// </summary>
    public static class GradientPainter
    {
        public static void Fill(Graphics graphics, Rectangle rectangle, Color start, Color middle1, Color middle2, Color end, int startOffset, int endOffset, bool toBottom)
        {
            if (rectangle.Width <= 0 || rectangle.Height <= 0 || start.IsEmpty)
            {
                return;
            }

            if (end.IsEmpty)
            {
                end = start;
            }

            var angle = toBottom ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal;
            using (var brush = new LinearGradientBrush(rectangle, start, end, angle))
            {
                if (!middle1.IsEmpty)
                {
                    brush.InterpolationColors = new ColorBlend
                    {
                        Colors = new[] { start, middle1, middle2.IsEmpty ? middle1 : middle2, end },
                        Positions = new[] { 0f, Math.Max(0, Math.Min(100, startOffset)) / 100f, Math.Max(startOffset, Math.Min(100, endOffset)) / 100f, 1f }
                    };
                }

                graphics.FillRectangle(brush, rectangle);
            }
        }
    }
}

namespace Resco.Core.Drawing
{
    /// <summary>
    /// Drawing settings shared by the Resco controls.
    /// </summary>
    public static class GraphicsExtensions
    {
        /// <summary>
        /// The project's graphics quality mode; the controls smooth their drawing unless it is
        /// a performance or low mode.
        /// </summary>
        public static Enum GraphicsQualityMode { get; set; }

        public static bool HighQuality
        {
            get
            {
                string mode = GraphicsQualityMode == null ? string.Empty : GraphicsQualityMode.ToString();
                return mode != "Performance" && mode != "Low";
            }
        }
    }
}
