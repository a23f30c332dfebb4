/*
 * Builds WPF brushes from two colors and a fill direction. The eight directional cases each pick
 * an angle, and CalculateGradiantPoints turns that angle into a start point on the unit square
 * plus its mirror through the center; these feed a two-color LinearGradientBrush. The four
 * "center" cases build three-stop linear gradients along a vertical or horizontal axis, FromCenter
 * makes a radial brush, and any other value gives a solid brush.
 */
using System;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class BrushFactory
    {
        public static Brush CreateBrush(Color startColor, Color endColor, FillDirection fillDirection)
        {
            Point startPoint;
            Point endPoint;

            switch (fillDirection)
            {
                // Angle 90 yields start (0.5,0) and end (0.5,1), so the start color sits at the
                // top edge and the end color at the bottom edge.
                case FillDirection.ToBottom:
                    CalculateGradiantPoints(90, out startPoint, out endPoint);

                    return new LinearGradientBrush(startColor, endColor, startPoint, endPoint);

                // Angle 0 yields start (1,0.5) and end (0,0.5), so the gradient runs from the
                // right edge to the left edge.
                case FillDirection.ToLeft:
                    CalculateGradiantPoints(0, out startPoint, out endPoint);

                    return new LinearGradientBrush(startColor, endColor, startPoint, endPoint);

                // Angle 225 yields start (1,0) and end (0,1), which is top-right to bottom-left.
                case FillDirection.ToLeftBottom:
                    CalculateGradiantPoints(225, out startPoint, out endPoint);

                    return new LinearGradientBrush(startColor, endColor, startPoint, endPoint);

                case FillDirection.ToLeftTop:
                    CalculateGradiantPoints(135, out startPoint, out endPoint);

                    return new LinearGradientBrush(startColor, endColor, startPoint, endPoint);

                case FillDirection.ToRight:
                    CalculateGradiantPoints(180, out startPoint, out endPoint);

                    return new LinearGradientBrush(startColor, endColor, startPoint, endPoint);

                case FillDirection.ToRightBottom:
                    CalculateGradiantPoints(315, out startPoint, out endPoint);

                    return new LinearGradientBrush(startColor, endColor, startPoint, endPoint);

                case FillDirection.ToRightTop:
                    CalculateGradiantPoints(45, out startPoint, out endPoint);

                    return new LinearGradientBrush(startColor, endColor, startPoint, endPoint);

                case FillDirection.ToTop:
                    CalculateGradiantPoints(270, out startPoint, out endPoint);

                    return new LinearGradientBrush(startColor, endColor, startPoint, endPoint);

                // The start color is at the center and the end color at the outer edge.
                case FillDirection.FromCenter:
                    return new RadialGradientBrush(startColor, endColor);

                // Stops are placed by their offset, not by the order they are added. The start
                // color is at both the top and bottom edges, and the end color is in the middle.
                case FillDirection.FromTopToCenter:
                    GradientStopCollection gscCollection = new GradientStopCollection(3);
                    gscCollection.Add(new GradientStop(startColor, 0.0));
                    gscCollection.Add(new GradientStop(startColor, 1.0));
                    gscCollection.Add(new GradientStop(endColor, 0.5));

                    startPoint = new Point(0.5, 0);
                    endPoint = new Point(0.5, 1);
                    
                    return new LinearGradientBrush(gscCollection, startPoint, endPoint);

                // This is the reverse of FromTopToCenter: the start color is in the middle and the
                // end color is at both the top and bottom edges.
                case FillDirection.FromCenterToTop:
                    gscCollection = new GradientStopCollection(3);
                    gscCollection.Add(new GradientStop(startColor, 0.5));
                    gscCollection.Add(new GradientStop(endColor, 0.0));
                    gscCollection.Add(new GradientStop(endColor, 1.0));

                    startPoint = new Point(0.5, 0);
                    endPoint = new Point(0.5, 1);
                    
                    return new LinearGradientBrush(gscCollection, startPoint, endPoint);

                // Same stops as FromTopToCenter, but the axis runs horizontally from (0,0.5) to
                // (1,0.5).
                case FillDirection.FromLeftToCenter:
                    gscCollection = new GradientStopCollection(3);
                    gscCollection.Add(new GradientStop(startColor, 0.0));
                    gscCollection.Add(new GradientStop(startColor, 1.0));
                    gscCollection.Add(new GradientStop(endColor, 0.5));

                    startPoint = new Point(0, 0.5);
                    endPoint = new Point(1, 0.5);

                    return new LinearGradientBrush(gscCollection, startPoint, endPoint);

                // The start color is in the middle and the end color is at both the left and right
                // edges.
                case FillDirection.FromCenterToLeft:
                    gscCollection = new GradientStopCollection(3);
                    gscCollection.Add(new GradientStop(endColor, 0.00));
                    gscCollection.Add(new GradientStop(endColor, 1.00));
                    gscCollection.Add(new GradientStop(startColor, 0.50));

                    startPoint = new Point(0, 0.5);
                    endPoint = new Point(1, 0.5);

                    return new LinearGradientBrush(gscCollection, startPoint, endPoint);
                // Any other FillDirection value ignores endColor.
                default:
                    return new SolidColorBrush(startColor);
            }
        }

        /// <summary>
        /// Works in relative 0..1 brush coordinates. p1 is always p0 reflected through (0.5,0.5),
        /// so every gradient axis passes through the center.
        /// </summary>
        private static void CalculateGradiantPoints(double angle, out Point p0, out Point p1)
        {
            // Matching uses the angle rounded to an integer, but the default branch computes with
            // the unrounded angle. Every angle that CreateBrush passes has its own case.
            switch (Convert.ToInt32(angle))
            {
                case 0:
                    p0 = new Point(1, 0.5);
                    break;

                case 45:
                    p0 = new Point(0, 1);
                    break;

                case 90:
                    p0 = new Point(0.5, 0);
                    break;

                case 135:
                    p0 = new Point(1, 1);
                    break;

                case 180:
                    p0 = new Point(0, 0.5);
                    break;

                case 225:
                    p0 = new Point(1, 0);
                    break;

                case 270:
                    p0 = new Point(0.5, 1);
                    break;

                case 315:
                    p0 = new Point(0, 0);
                    break;

                default:
                    p0 = new Point(Math.Cos(angle * Math.PI / 180), Math.Sin(angle * Math.PI / 180));
                    // Maps the unit circle into the 0..1 square and negates Y so that positive
                    // angles point upward. For 30°: cos 0.866 and sin 0.5 give X 0.933 and Y 0.25.
                    p0.Y = -p0.Y / ((double)2) + 0.5;
                    p0.X = p0.X / ((double)2) + 0.5;

                    // Scales the point so X becomes 1, pushing it onto the right edge. For 30°: m
                    // is 1.0718 and Y becomes 0.2679, giving p0 (1,0.2679) and p1 (0,0.7321).
                    double m = ((double)1) / p0.X;
                    p0.Y = Math.Round(p0.Y * m, 4);

                    p0.X = 1;

                    // If the scaled Y reached 1 or more, the point would lie past the top or
                    // bottom edge, so it is rescaled to Y 1 and X 1/Y instead.
                    if (p0.X <= p0.Y)
                    {
                        m = 1 / p0.Y;
                        p0.Y = 1;
                        p0.X = Math.Round(p0.X * m, 4);
                    }
                    break;
            }

            p1 = new Point(1 - p0.X, 1 - p0.Y);
        }
    }
}
