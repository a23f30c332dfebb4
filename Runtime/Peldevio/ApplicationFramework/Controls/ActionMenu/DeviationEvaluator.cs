/*
 * Decides whether a drag stayed within tolerance by comparing only the coordinate on the
 * orientation's axis: X for Horizontal, Y for Vertical. Any other orientation value leaves the
 * distance at 0.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    public class DeviationEvaluator
    {
        public static bool Evaluate(Point enterPoint, Point exitPoint, double deviation, Orientation orientation)
        {
            double distance =0;
            if (orientation == Orientation.Horizontal)
            {
                distance = enterPoint.X - exitPoint.X;
            }
            else if (orientation == Orientation.Vertical)
            {
                distance = enterPoint.Y - exitPoint.Y;
            }
            return (Math.Abs(distance) <= deviation);

        }
    }
}
