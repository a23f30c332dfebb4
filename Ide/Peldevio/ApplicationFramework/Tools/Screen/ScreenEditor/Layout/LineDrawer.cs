/*
 * Redraws a WPF line from a start point to an end point; while Shift is held, it snaps the end to
 * the nearest horizontal or vertical direction around the start. DrawLine is the entry point, and
 * the toggle methods re-run it on a line's current coordinates. To snap, it measures the line's
 * angle, works out the rotation to the nearest multiple of 90 degrees and rotates the end point
 * about the start with a GDI+ matrix. End coordinates are rounded to four decimals.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Interfaces;
using Point = System.Windows.Point;


namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout
{
    public class LineDrawer
    {
        private readonly IModifierKeysInfo modifierKeys;

        private IModifierKeysInfo ModifierKeys => this.modifierKeys;

        public LineDrawer(IModifierKeysInfo modifierKeys) => this.modifierKeys = modifierKeys;

        /// <summary>
        /// A remainder within a 90-degree quadrant above this value snaps forward to the next
        /// multiple of 90; at or below it, it snaps back.
        /// </summary>
        private const double PerfectVerticalLineTolerance = 45.0;

        public static double RoundPoint(double point)
        {
            return Math.Round(point, 4);
        }

        /// <summary>
        /// The start point is stored as given, and only the end point is rounded.
        /// </summary>
        public void DrawLine(Line line, Point newStartPoint, Point newEndPoint)
        {
            line.X1 = newStartPoint.X;
            line.Y1 = newStartPoint.Y;
            Point point;
            if (ModifierKeys.ShiftKeyDown)
            {
                point = GetPointWithStraightAngle(newStartPoint, newEndPoint);
                line.X2 = point.X;
                line.Y2 = point.Y;
                line.Y2 = LineDrawer.RoundPoint(line.Y2);
                line.X2 = LineDrawer.RoundPoint(line.X2);
            }
            else
            {
                line.X2 = LineDrawer.RoundPoint(newEndPoint.X);
                line.Y2 = LineDrawer.RoundPoint(newEndPoint.Y);
            }
        }

        public void ToggleStraightLinesOff(Line line, Point toggleOffToPosition)
        {
            var startPosition = new Point(line.X1, line.Y1);
            DrawLine(line, startPosition, toggleOffToPosition);
        }

        /// <summary>
        /// Re-applies DrawLine to the line's own endpoints, so the end snaps only if Shift is down
        /// at the time of the call.
        /// </summary>
        public void ToggleStraightLinesOn(Line line)
        {
            Point endPosition = new Point();
            var startPosition = new Point(line.X1, line.Y1);
            endPosition = new Point(line.X2, line.Y2);
            DrawLine(line, startPosition, endPosition);
        }

        /// <summary>
        /// Returns the rotation that brings an angle to the nearest multiple of 90. For 60, the
        /// remainder exceeds 45 and gives 30, reaching 90. For 30 it gives -30, reaching 0. For -30
        /// the sign flip gives 30, reaching 0. Exactly 45 gives -45.
        /// </summary>
        public float GetSnapAngleDegree(double currentDegree)
        {
            double absoluteDegree = Math.Abs(currentDegree % 90);
            double normalDegree = 0;
            switch (IsAngleGreaterThanTolerance(absoluteDegree))
            {
                case true:
                    normalDegree = 90 - absoluteDegree;
                    break;
                case false:
                    normalDegree -= absoluteDegree;
                    break;
            }
            if (currentDegree < 0) return (float)normalDegree * -1;
            return (float)normalDegree;
        }

        private bool IsAngleGreaterThanTolerance(double a)
        {
            return a > PerfectVerticalLineTolerance;
        }

        private double GetLineAngle(Line a)
        {
            // Returns degrees from -180 to 180, measured from the positive X axis.
            return Math.Atan2(a.Y2 - a.Y1, a.X2 - a.X1) * 180 / Math.PI;
        }

        private Point GetPointWithStraightAngle(Point a, Point b)
        {
            using GraphicsPath path = new GraphicsPath();
            var line = GetLine(a, b);
            
            path.AddLine((float)line.X1, (float)line.Y1, (float)line.X2, (float)line.Y2);
            
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();

            var degreeFromLine = GetLineAngle(line);
            float angleTolerance = GetSnapAngleDegree(degreeFromLine);
            
            
            // Rotating about the start keeps it fixed, so only the end point at index 1 moves.
            matrix.RotateAt(angleTolerance, new System.Drawing.PointF((float)line.X1, (float)line.Y1));
            path.Transform(matrix);
            // If the rotated end lands at (0,0), the unrotated end is returned instead.
            return path.PathPoints == null || path.PathPoints[1].IsEmpty
                ? new Point(line.X2, line.Y2) 
                : new Point((float)path.PathPoints[1].X, (float)path.PathPoints[1].Y);
        }
        private static Line GetLine(Point a, Point b)
        {
            return new Line
            {
                X1 = a.X, Y1 = a.Y,
                X2 = b.X, Y2 = b.Y
            };
        }
    }
}
