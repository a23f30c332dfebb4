/*
 * Base class for needle renderers. It implements INeedleRendererCF explicitly and forwards both
 * members to protected abstract ones, so subclasses supply the needle names and the drawing while
 * callers go through the interface.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public abstract class CommonNeedleRendererCF : INeedleRendererCF
    {
        protected abstract IEnumerable<string> SupportedNeedleTypes { get; }

        /// <summary>
        /// Rotates the point about the origin with the standard rotation matrix and rounds each
        /// coordinate. For example, (10, 0) at π/2 gives (0, 10), which points down on a screen
        /// whose y axis grows downward.
        /// </summary>
        protected Point GetRotatedPoint(Point point, double radians)
        {
            var rotatedPoint = new Point();
            var rotatedX = point.X * System.Math.Cos(radians) - point.Y * System.Math.Sin(radians);
            rotatedPoint.X = (int)System.Math.Round(rotatedX);
            var rotatedY = point.X * System.Math.Sin(radians) + point.Y * System.Math.Cos(radians);
            rotatedPoint.Y = (int)System.Math.Round(rotatedY);
            return rotatedPoint;
        }

        /// <summary>
        /// Moves each array element in place to the rectangle's center. Integer division means a
        /// Width of 101 adds 50 plus Left.
        /// </summary>
        protected void ApplyOffsetOnPoints(Point[] points, int Width, int Height, int Left, int Top)
        {
            for (var i = 0; i < points.Length; i++)
            {
                points[i].Offset(Width / 2 + Left, Height / 2 + Top);
            }
        }

        protected abstract void DrawNeedle(string needleName, OffscreenGraphics graphics, ICircularMeterInfo info);

        void INeedleRendererCF.DrawNeedle(string needleName, OffscreenGraphics graphics, ICircularMeterInfo info)
        {
            DrawNeedle(needleName, graphics, info);
        }

        IEnumerable<string> INeedleRendererCF.SupportedNeedleTypes
        {
            get { return SupportedNeedleTypes; }
        }
    }
}
