using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Common.Logic
{
    /// <summary>
    /// This class is used for showing arc on the screen.
    /// Angles are in degrees.
    /// </summary>
    public class ArcLogic
    {
        /// <summary>
        /// Default radius of arc.
        /// </summary>
        public const double DefaultRadius = 1.0;

        /// <summary>
        /// This is default start angle when arc is created.
        /// </summary>
        public static readonly double DefaultStartAngle = 45;

        /// <summary>
        /// This is default end angle when arc is created.
        /// </summary>
        public static readonly double DefaultEndAngle = 315;

        /// <summary>
        /// This is private field for StartPoint property.
        /// </summary>
        private Point startPoint;

        /// <summary>
        /// This is private field for EndPoint property.
        /// </summary>
        private Point endPoint;

        /// <summary>
        /// This is private field for Radius property.
        /// </summary>
        private double radius;

        /// <summary>
        /// This is private field for StartAngle property.
        /// </summary>
        private double startAngle = DefaultStartAngle;

        /// <summary>
        /// This is private field for EndAngle property.
        /// </summary>
        private double endAngle = DefaultEndAngle;

        /// <summary>
        /// This is private field for Size property.
        /// </summary>
        private Size size;

        /// <summary>
        /// This is default constructor of ArcLogic.
        /// </summary>
        public ArcLogic()
        {
            Radius = DefaultRadius;
            // With a zero Size every arc point is (0, 0) until Size is set. Radius does not affect
            // the points.
            Size = new Size(0, 0);
        }

        /// <summary>
        /// This is overloaded constructor to create ArcLogic with given radius.
        /// </summary>
        /// <param name="radius">Radius of arc.</param>
        public ArcLogic(double radius)
        {
            Radius = radius;
            Size = new Size(0, 0);
        }

        /// <summary>
        /// This property gets or sets the radius of arc.
        /// </summary>
        public double Radius
        {
            get
            {
                return radius;
            }
            set
            {
                radius = value;
            }
        }

        /// <summary>
        /// This property gets or sets the start angle of arc.
        /// </summary>
        public double StartAngle
        {
            get
            {
                return startAngle;
            }
            set
            {
                startAngle = value;
            }
        }

        /// <summary>
        /// This property gets or sets the end angle of arc.
        /// </summary>
        public double EndAngle
        {
            get
            {
                return endAngle;
            }
            set
            {
                endAngle = value;
            }
        }

        /// <summary>
        /// This property gets start point of arc which is calculated from <see cref="StartAngle"/>.
        /// </summary>
        public Point StartPoint
        {
            get
            {
                // This is recomputed from StartAngle and Size on every read. The field only keeps
                // the last result.
                return startPoint = GetArcPoint(StartAngle);
            }
        }

        /// <summary>
        /// This property gets end point of arc which is calculated from <see cref="EndAngle"/>.
        /// </summary>
        public Point EndPoint
        {
            get
            {
                return endPoint = GetArcPoint(EndAngle);
            }
        }

        /// <summary>
        /// This property gets or sets the size of arc.
        /// </summary>
        public Size Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }

        /// <summary>
        /// This calculates whether the angle is large, or not from <see cref="StartAngle"/> and <see cref="EndAngle"/>.
        /// </summary>
        public bool IsLargeArc
        {
            get
            {
                // With the default angles (45 to 315) the sweep is 90, so this is false. Exactly
                // 180 also counts as not large.
                return (CalculateSweepAngle(StartAngle, EndAngle) > 180.0);
            }
        }

        /// <summary>
        /// This method calculates sweep angle of arc with given start angle and end angle.
        /// </summary>
        /// <param name="startAngle">Start angle of arc.</param>
        /// <param name="endAngle">End angle of arc.</param>
        /// <returns>Sweep angle in degrees.</returns>
        public static double CalculateSweepAngle(double startAngle, double endAngle)
        {
            // Both angles are first brought into [0, 360), so 405 and 45 give the same sweep.
            startAngle = normalizeAngle(startAngle);
            endAngle = normalizeAngle(endAngle);
            // The sweep runs from start down to end, so it wraps through 0 when end is above
            // start. For example, start 45 and end 315 give 45 + 360 - 315 = 90.
            if (endAngle > startAngle)
            {
                return startAngle + 360 - endAngle;
            }

            // Equal angles give 0, not 360, so the result always lies in [0, 360).
            return startAngle - endAngle;
        }

        /// <summary>
        /// This method converts degrees to radians for angle.
        /// </summary>
        /// <param name="degrees">Represents value in degrees.</param>
        /// <returns>Calculates value in radians.</returns>
        public static double DegreesToRadians(double degrees)
        {
            return (degrees * Math.PI) / 180;
        }

        /// <summary>
        /// This method gets the point on arc with given angle.
        /// </summary>
        /// <param name="angle">Angle of point in degrees.</param>
        /// <returns>Calculated point.</returns>
        private Point GetArcPoint(double angle)
        {
            // The angle is negated because screen Y grows downward. Negating makes positive angles
            // turn counterclockwise on screen. The point is relative to the ellipse centre. With
            // Size 100x50 and angle 90 this gives (0, -25).
            double xPosition = Size.Width / 2 * Math.Cos(DegreesToRadians(-angle));
            double yPosition = Size.Height / 2 * Math.Sin(DegreesToRadians(-angle));
            return new Point(xPosition, yPosition);
        }

        /// <summary>
        /// This method normalizes the angle between 0 to 360 degrees.
        /// </summary>
        /// <param name="angle">Represents angle to normalize.</param>
        /// <returns>Normalized angle in degrees.</returns>
        private static double normalizeAngle(double angle)
        {              
            // Truncate rounds toward zero, so 750 gives multiple 2 and 30. A value of -30 keeps
            // multiple 0, and the check below lifts it to 330.
            int multiple = (int)Math.Truncate(angle / 360);
            double normalAngles = angle - multiple * 360;

            // Only negative inputs can land below 0 here, and one added turn always brings them
            // into [0, 360).
            if (normalAngles < 0)
            {
                normalAngles += 360;
            }

            return normalAngles;
        } 
    }
}
