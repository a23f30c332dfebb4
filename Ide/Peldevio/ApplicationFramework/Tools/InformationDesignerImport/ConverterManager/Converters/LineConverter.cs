/*
 * Turns a GrLine element into a WPF Line. DoConvert creates the line, computes its endpoints and
 * adds it to the screen, without calling base.DoConvert. The empty SetFillColor leaves the line
 * unfilled, and SetAdditionalProperties makes it click-through.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Shapes;

    [ElementConverterAttribute("GrLine")]
    public class LineConverter : ShapeConverter
    {
        protected override UIElement CreateControl()
        {
            return new Line();
        }
        
        protected override void DoConvert()
        {
            Line line;
            ConvertedControl = CreateControl();
            line = ConvertedControl as Line;

            InitializePenProperties(line);
            ConverterApiService.AddControlToScreen(line);
        }

        protected override void SetAdditionalProperties(UIElement control)
        {
            base.SetAdditionalProperties(control);
            SetClickThroughProperties(control);
        }

        /// <summary>
        /// The start point is (LLRX, LLRY). The end point is the start plus the size, adjusted by
        /// one unit depending on the line's direction.
        /// </summary>
        private void InitializePenProperties(Line line)
        {
            double right = double.Parse(GetValue("LLRX", true));
            double bottom = double.Parse(GetValue("LLRY", true));

            Point size = GetSize(line);
            // The offset is the line width, or 0 when LineWidth is empty.
            double offset = 0;
            string lineWidth = GetValue("LineWidth", false);

            if (!string.IsNullOrEmpty(lineWidth))
            {
                offset = double.Parse(lineWidth);
            }

            double endX, endY;

            // A size of (0, 1) with a line width of 1 is treated specially, and the line runs one
            // unit to the right of its start.
            bool bCorrectForLineOffset = Math.Abs(size.Y - 1) < .001 && Math.Abs(size.X) < .001 && Math.Abs(offset - 1) < .001;

            if (bCorrectForLineOffset)
            {
                endX = right + 1;
                endY = bottom;
            }
            else if (Math.Abs(size.Y - 1) < .001)
            {
                //line is horizontal
                if (size.X > 0)
                {
                    endX = right + size.X;
                }
                else
                {
                    endX = right + size.X + 1;
                    right += 1;
                }
                endY = bottom;
            }
            else if (Math.Abs(size.X) < .001)
            {
                //line is vertical
                if (size.Y > 0)
                {
                    endY = bottom + size.Y;
                }
                else
                {
                    endY = bottom + size.Y + 1;
                    bottom += 1;
                }
                endX = right;
            }
            else
            {
                //diagonal line
                if (size.X > 0)
                {
                    endX = right + size.X - 1;
                }
                else
                {
                    endX = right + size.X + 1;
                }
                if (size.Y > 0)
                {
                    endY = bottom + size.Y - 1;
                }
                else
                {
                    endY = bottom + size.Y + 1;
                }
            }
            double dx = right - endX;
            double dy = bottom - endY;

            // When either span is larger than 25, each axis whose size is at most 25 is flattened.
            // A size of (100,3) gives an end of (99,2), and snapping the Y value then makes the
            // line horizontal.
            if (!(Math.Abs(dx) <= 25 && Math.Abs(dy) <= 25))
            {
                if (bCorrectForLineOffset == false)
                {
                    if (Math.Abs(size.X) <= 25)
                        endX = right;
                    if (Math.Abs(size.Y) <= 25)
                        endY = bottom;
                }
            }

            line.X1 = right;
            line.Y1 = bottom;
            line.X2 = endX;
            line.Y2 = endY;
        }

        protected override void SetFillColor()
        {
        }
    }
}
