namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Peldevio.ApplicationFramework.Controls.Layout;
    using Peldevio.ApplicationFramework.Controls.Undo;
    using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap;

    /// <summary>
    /// Adorner for modifing polyline points.
    /// </summary>
    public class ModifyingPolylinePointsAdorner : AdornerBase
    {
        #region Fields (2)

        /// <summary>
        /// Thumbs of the adorner.
        /// </summary>
        private readonly List<Thumb> thumbs;

        /// <summary>
        /// Undo operation of moving polyline points.
        /// </summary>
        private UndoMovePolylinePoints undoMovePolylinePoints;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Create new instance of <see cref="ModifyingPolylinePointsAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement">Element that the adorner belongs to.</param>
        /// <param name="designerHost">Host of designer page. Should be <see cref="global::Core.Component.Api.Design.IPeldevioDesignerHost"/>.</param>
        public ModifyingPolylinePointsAdorner(UIElement adornedElement, global::Core.Component.Api.Design.IPeldevioDesignerHost designerHost)
            : base(adornedElement, designerHost)
        {
            // Only a Polyline gets thumbs; for any other element the thumb list stays null, so the
            // arrange and drag handlers depend on the element being a Polyline.
            Polyline adornedPolyline = adornedElement as Polyline;

            if (adornedPolyline == null)
            {
                return;
            }

            this.thumbs = new List<Thumb>();
            // One thumb per point except the last, because the last point is treated as the
            // closing point that follows the first; four points give three thumbs.
            for (int i = 0; i < adornedPolyline.Points.Count - 1; i += 1)
            {
                // create thumb
                Thumb thumb = CornerThumbHelperBase.CreateCornerThumb(
                    Cursors.SizeAll,
                    Corner.None);

                // register events for thumb
                thumb.DragDelta += new DragDeltaEventHandler(this.ThumbDragDelta);
                // Drag start and drag completed bracket each drag, so one undo entry covers the
                // whole drag and not each delta.
                thumb.DragStarted += new DragStartedEventHandler(this.ThumbDragStarted);
                thumb.DragCompleted += new DragCompletedEventHandler(this.ThumbDragCompleted);

                // add thumb to visual child
                this.m_VisualChildren.Add(thumb);

                // add thumb to local collection
                this.thumbs.Add(thumb);
            }
        }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets layout object that the adorned polyline belong to and provides services and properties to manipulate polyline.
        /// </summary>
        private LayoutObjectAdapterPolyline LayoutObjectAdapter
        {
            get
            {
                return this.m_LayoutObjectAdapter as LayoutObjectAdapterPolyline;
            }
        }

        #endregion Properties

        #region Methods (6)

        // Protected Methods (2) 

        /// <summary>
        /// Determines the size of the content by sizing and positioning the visual children of the <see cref="T:System.Windows.Documents.Adorner" />.
        /// </summary>
        /// <param name="finalSize">Final arrange size.</param>
        /// <returns>New size</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            Polyline adornedPolyline = this.AdornedElement as Polyline;

            if (adornedPolyline == null)
            {
                return finalSize;
            }

            // Thumb i sits on point i, so the thumb list order must match the point order.
            for (int i = 0; i < this.thumbs.Count; i += 1)
            {
                Thumb thumb = this.thumbs[i];

                // decide position of thumb
                Point pt = adornedPolyline.Points[i];

                // arrange thumb position
                Rect finalThumbRect = new Rect(
                    pt.X - (thumb.Width / 2.0),
                    pt.Y - (thumb.Height / 2.0),
                    thumb.Width,
                    thumb.Height);
                // The thumb is centered on its point: a 10 by 10 thumb on point (50, 30) is placed
                // at (45, 25).
                thumb.Arrange(finalThumbRect);
            }

            return finalSize;
        }

        /// <summary>
        /// Renders the contents of an element, using the specified drawing context.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Polyline adornedPolyline = this.AdornedElement as Polyline;

            if (adornedPolyline == null)
            {
                return;
            }

            // Draws every segment, including the last one to the closing point, which has no thumb
            // of its own.
            for (int i = 1; i < adornedPolyline.Points.Count; i += 1)
            {
                drawingContext.DrawLine(
                    ModifyingAdorner.PrimaryRenderPen,
                    adornedPolyline.Points[i - 1],
                    adornedPolyline.Points[i]);
            }
        }

        // Private Methods (4) 

        /// <summary>
        /// Get snap position by checking whether point can aligned to internal grid or other elements.
        /// </summary>
        /// <param name="point">Position waiting for checking.</param>
        /// <returns>Snap position</returns>
        private Point GetSnapPosition(Point point)
        {
            // Without a snap service the raw position is used unchanged.
            ISnapService snapService = this.ServiceProvider.GetService(typeof(ISnapService)) as ISnapService;

            if (snapService != null)
            {
                return snapService.GetSnapPosition(point);
            }

            return point;
        }

        /// <summary>
        /// Thumb is drag completed, this method will be called.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        private void ThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Registers the undo operation captured at drag start, so one undo restores the points
            // as they were before the drag.
            this.undoMovePolylinePoints.Register();

            // Undoes the switch to global coordinates made at drag start, so the points are stored
            // in local coordinates again after the drag.
            this.LayoutObjectAdapter.TransformPointsToLocalCoordinates();
        }

        /// <summary>
        /// Thumb is dragged, this method will be called.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        private void ThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            Polyline polyline = this.AdornedElement as Polyline;

            if (polyline == null)
            {
                return;
            }

            Thumb thumb = sender as Thumb;

            if (thumb == null)
            {
                return;
            }

            // Forces ArrangeOverride to run again, so the thumbs follow the changed points.
            this.InvalidateMeasure();

            // the position of thumb
            int index = 0;
            // The delta is added to the stored point and not to the mouse position, so each step
            // builds on the last snapped value.
            Point position = new Point();
            Point newPosition = new Point();

            // decide index of thumb
            index = this.thumbs.IndexOf(thumb);

            // retrieve position of thumb
            position = polyline.Points[index];

            // decide new position
            newPosition = this.GetSnapPosition(new Point(
                position.X + e.HorizontalChange,
                position.Y + e.VerticalChange));

            // clone polyline point
            PointCollection newPolylinePoints = polyline.Points.Clone();

            // update polyline point
            newPolylinePoints[index] = newPosition;

            // is first index
            if (index == 0)
            {
                // Moving the first point also moves the closing point, so a closed shape stays
                // closed.
                newPolylinePoints[newPolylinePoints.Count - 1] = newPosition;
            }

            // Writes a changed copy through the adapter rather than editing the Points collection
            // in place, so the change goes through the layout object.
            this.LayoutObjectAdapter.Points = newPolylinePoints;

            // Redraws the connecting lines, which OnRender draws from the points.
            this.InvalidateVisual();
        }

        /// <summary>
        /// Thumb is drag started, this method will be called.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        private void ThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            // Built before any points change, so it captures the state the undo returns to.
            this.undoMovePolylinePoints = new UndoMovePolylinePoints(this.AdornedElement as FrameworkElement, this.m_DesignerHost);

            // The points are moved in global coordinates while dragging, and ThumbDragCompleted
            // switches them back.
            this.LayoutObjectAdapter.TransformPointsToGlobalCoordinates();
        }

        #endregion Methods
    }
}
