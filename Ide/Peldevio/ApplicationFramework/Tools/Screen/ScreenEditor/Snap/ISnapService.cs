using System.Collections.Generic;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    /// <summary>
    /// the snape service interface
    /// </summary>
    public interface ISnapService
    {
        /// <summary>
        /// Get the SnapLines.
        /// </summary>
        SnapLine[] SnapLines { get; }

        /// <summary>
        /// Get and set the snap style.
        /// </summary>
        SnapStyle SnapStyle {get; set;}

        /// <summary>
        /// Get and set the grid style.
        /// </summary>
        GridStyle GridStyle {get; set;}

        /// <summary>
        /// Get and set the grid size. X for horizontal size, Y for vertical size.
        /// </summary>
        Point GridSize {get; set;}

        /// <summary>
        /// Set the visibility of snap line.
        /// </summary>
        Visibility SnapLineVisibility {set;}


        /// <summary>
        /// Get the snaped position.
        /// </summary>
        /// <param name="newPosition">the new position.</param>
        /// <returns>the snaped position.</returns>
        Point GetSnapPosition(Point newPosition);

        /// <summary>
        /// Get the snaped position.
        /// </summary>
        /// <param name="boundingRectangle">The bounding rectangle.</param>
        /// <param name="boundingRectangles">The bounding rectangles.</param>
        /// <returns>the snaped position.</returns>
        Point GetSnapPosition(Rect boundingRectangle, IList<Rect> boundingRectangles);

        /// <summary>
        /// Get the snaped position.
        /// </summary>
        /// <param name="startPosition">the start position.</param>
        /// <param name="direction">the direction.</param>
        /// <returns>the snaped position.</returns>
        Point GetSnapPosition(Point startPosition, Direction direction);

        /// <summary>
        /// Get the snaped position.
        /// </summary>
        /// <param name="boundingRectangle">The bounding rectangle.</param>
        /// <param name="boundingRectangles">The bounding rectangles.</param>
        /// <param name="direction">the direction.</param>
        /// <returns>the snaped position.</returns>
        Point GetSnapPosition(Rect boundingRectangle, IList<Rect> boundingRectangles, Direction direction);

        /// <summary>
        /// Get the new size.
        /// </summary>
        /// <param name="fixtCorner">The coner indicate witch should be fixt .</param>
        /// <param name="newSize">The new size.</param>
        /// <param name="oldBoundingRectangle">the bounding rectangles.</param>
        /// <param name="boundingRectangles">the bounding rectangles</param>
        /// <returns>the new size.</returns>
        Size GetNewSize(Corner fixtCorner, Size newSize, Rect oldBoundingRectangle, IList<Rect> boundingRectangles);

        /// <summary>
        /// Get the new Size.
        /// </summary>
        /// <param name="boundingRectangle">the bounding rectangles</param>
        /// <param name="boundingRectangles">the bounding rectangles</param>
        /// <param name="direction">The direction indicate witch should be fixt .</param>
        /// <returns>the new size.</returns>
        Size GetNewSize(Rect boundingRectangle, IList<Rect> boundingRectangles, Direction direction);

        /// <summary>
        /// draw the snap lines.
        /// </summary>
        /// <param name="size">the size of area.</param>
        /// <param name="drawingContext">the drawing context.</param>
        void Draw(Rect size, DrawingContext drawingContext);
    }
}
