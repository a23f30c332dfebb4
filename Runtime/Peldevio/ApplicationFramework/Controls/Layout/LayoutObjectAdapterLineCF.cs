/*
 * Maps bounding-box edits onto the two endpoints of a line. Setting Left or Top moves both
 * endpoints by the truncated difference from the current value, so the line is moved without
 * changing shape. Setting Width or Height moves only the endpoint with the larger coordinate, or
 * the second endpoint on a tie, to the edge at Left plus Width or Top plus Height. Reported width
 * and height are never smaller than the stroke thickness.
 */
using System;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Controls.Layout
{
    public class LayoutObjectAdapterLineCF : LayoutObjectAdapterBaseCF
    {
        private readonly Line me;

        public LayoutObjectAdapterLineCF(Line line)
        {
            me = line;
        }

        protected override double Left
        {
            get
            {
                return me.Left;
            }
            set
            {
                // Example: current Left 10 and new value 25.6 give a delta of (int)15.6 = 15,
                // added to X1 and X2.
                int sourceLeft = (int)(value - Left);
                MoveLine(sourceLeft, 0);
            }
        }

        protected override double Top
        {
            get
            {
                return me.Top;
            }
            set
            {
                int sourceTop = (int)(value - Top);
                MoveLine(0, sourceTop);
            }
        }

        protected override double Width
        {
            get
            {
                // A vertical line has zero width, so with a stroke thickness of 3 the width reads
                // 3 rather than 0.
                return Math.Max(me.Width, me.StrokeThickness);
            }
            set
            {
                // Example: Left 10 and new width 40 place the right-hand endpoint at x = 50.
                LineX = (int)(Left + value);
            }
        }

        protected override double Height
        {
            get
            {
                return Math.Max(me.Height, me.StrokeThickness);
            }
            set
            {
                LineY = (int)(Top + value);
            }
        }

        private void MoveLine(int x, int y)
        {
            me.X1 += x;
            me.Y1 += y;
            me.X2 += x;
            me.Y2 += y;
        }

        private int LineX
        {
            set
            {
                // With X1 = 30 and X2 = 5, X1 is the right-hand endpoint and is set; with equal
                // values, X2 is set.
                if (me.X1 > me.X2)
                {
                    me.X1 = value;
                }
                else
                {
                    me.X2 = value;
                }
            }
        }

        private int LineY
        {
            set
            {
                // The larger Y coordinate is the lower endpoint, and it is moved to Top plus the
                // new height.
                if (me.Y1 > me.Y2)
                {
                    me.Y1 = value;
                }
                else
                {
                    me.Y2 = value;
                }
            }
        }

    }
}
