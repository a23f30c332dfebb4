using System;
using System.Drawing;
using System.Runtime.Serialization;
using Syncfusion.Windows.Forms.Diagram;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    /// <summary>
    /// Line with changed Getter/Setter for the direction of the line ends to make self-transitions possible
    /// </summary>
    public class CustomOrthogonalLine : OrthogonalLine
    {
        /// <summary>
        /// <see cref="OrthogonalLine"/>
        /// </summary>
        /// <exception cref="Exception"><see cref="OrthogonalLine(PointF, PointF, CompassHeading, CompassHeading)"/></exception>
        public CustomOrthogonalLine(PointF sourcePoint, PointF targetPoint, CompassHeading sourceHeading, CompassHeading targetHeading)
        {
            // The constructor does not call a base constructor with arguments, so the path and
            // headings are built here from the passed headings instead of the base calculation.
            float paddingLeft;
            float paddingRight;
            float paddingTop;
            float paddingBottom;
            PointF[] segments;

            // If at least one direction is None, let the line calculate the directions for both ends.
            if (sourceHeading == CompassHeading.None || targetHeading == CompassHeading.None)
            {
                PointF p = sourcePoint;
                PointF q = targetPoint;
                Geometry.CalcEndpointDirections(p, q, out sourceHeading, out targetHeading);
            }

            // Assign paddings.
            paddingLeft = PaddingLeft;
            paddingRight = PaddingRight;
            paddingTop = PaddingTop;
            paddingBottom = PaddingBottom;

            // Calculate the orthogonal segments and create the path.
            segments = Geometry.CalcOrthogonalPoints(sourcePoint, sourceHeading, targetPoint, targetHeading, paddingLeft, paddingRight, paddingTop, paddingBottom);
            // When no orthogonal points can be calculated, the graphics path is left unset.
            if (segments != null)
            {
                grfxPath = CreateGraphicsPath(segments);
            }

            // Store the source and target headings.
            propertyValues["HeadingSource"] = sourceHeading;
            propertyValues["HeadingTarget"] = targetHeading;
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        protected CustomOrthogonalLine(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
