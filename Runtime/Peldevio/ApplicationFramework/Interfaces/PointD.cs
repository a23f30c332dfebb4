namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A point with double coordinates (polyline points, hit-test vectors, group locations).
    /// </summary>
    public struct PointD
    {
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>
        /// Moves the point by the coordinates of another point.
        /// </summary>
        public void Offset(PointD offset)
        {
            X += offset.X;
            Y += offset.Y;
        }
    }
}
