/*
 * Serves as the base for the snapping strategies. Each strategy is built with the ScreenGrid it
 * shares with the others and implements position and size snapping for free moves, directional
 * steps and corner resizes.
 */
using Peldevio.ApplicationFramework.Controls.Layout;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public abstract class SnapManagerStrategy
    {
        /// <summary>
        /// Set by the constructor here; subclasses can read or replace it.
        /// </summary>
        protected ScreenGrid m_ScreenGrid;

        protected SnapManagerStrategy(ScreenGrid screenGrid)
        {
            m_ScreenGrid = screenGrid;
        }

        public abstract Point GetSnapPosition(Point desiredPosition);

        public abstract Point GetSnapPosition(Rect boundingRectangle, IList<Rect> boundingRectangles);

        public abstract Point GetSnapPosition(Point startPoint, Direction direction);

        public abstract Point GetSnapPosition(Rect boundingRectangle, IList<Rect> boundingRectangles, Direction direction);

        public abstract Size GetNewSize(Corner corner, Size newSize, Rect oldBoundingRectangle, IList<Rect> boundingRectangles);

        public abstract Size GetNewSize(Rect boundingRectangle, IList<Rect> boundingRectangles, Direction direction);

        /// <summary>
        /// Draws the grid by default; a strategy built without a grid draws nothing.
        /// </summary>
        public virtual void Draw(Rect size, DrawingContext drawingContext)
        {
            if (m_ScreenGrid == null)
                return;

            m_ScreenGrid.Draw(size, drawingContext);
        }
    }
}
