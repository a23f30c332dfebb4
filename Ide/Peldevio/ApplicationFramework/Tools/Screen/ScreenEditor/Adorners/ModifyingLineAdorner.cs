using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout;
using Peldevio.ApplicationFramework.Tools.Event;
using Peldevio.ApplicationFramework.Tools.ObjectNotification;
using Point = System.Windows.Point;
using Shapes = System.Windows.Shapes;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    public class ModifyingLineAdorner : ModifyingAdorner, IDisposable
    {
        private readonly Thumb m_StartPoint;
        private readonly Thumb m_EndPoint;

        private UndoMoveLinePoints m_Undo;
        private readonly IScreenEditor m_ScreenEditor;
        private readonly AdornedLineResizer m_AdornedLineResizer;

        /// <summary>
        /// True if either thumb was dragged
        /// </summary>
        private bool m_IsThumbDragged;

        /// <summary>
        /// Both thumbs share the same start, completion and key handlers; only DragDelta differs,
        /// so each end is moved separately.
        /// </summary>
        public ModifyingLineAdorner(UIElement adornedElement, IPeldevioDesignerHost designerHost)
            : base(adornedElement, designerHost)
        {
            m_StartPoint = CornerThumbHelperBase.CreateCornerThumb(Cursors.SizeAll, Corner.None);
            m_EndPoint = CornerThumbHelperBase.CreateCornerThumb(Cursors.SizeAll, Corner.None);

            m_ScreenEditor = DesignerHost.GetService<IScreenEditor>();
            m_AdornedLineResizer = new AdornedLineResizer(new ModifierKeysInfo(), AdornedLineAdapter, SnapService);

            m_StartPoint.DragStarted += ThumbDragStarted;
            m_EndPoint.DragStarted += ThumbDragStarted;

            m_VisualChildren.Add(m_StartPoint);
            m_VisualChildren.Add(m_EndPoint);

            m_StartPoint.DragDelta += ThumbStartDragDelta;
            m_EndPoint.DragDelta += ThumbEndDragDelta;

            m_StartPoint.DragCompleted += OnThumbDragDone;
            m_EndPoint.DragCompleted += OnThumbDragDone;

            m_ScreenEditor.KeyDown += currentEditor_KeyDown;
            m_ScreenEditor.KeyUp += currentEditor_KeyUp;
        }

        private LayoutObjectAdapterLine AdornedLineAdapter
        {
            get { return this.m_LayoutObjectAdapter as LayoutObjectAdapterLine; }
        }

        /// <inheritdoc cref="FrameworkElement"/>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Shapes.Line line = this.AdornedElement as Shapes.Line;
            if (line == null)
                return;

            //Nearly the top 50% of the line can't be clicked until I add an invisible item using the invisible pen. 
            drawingContext.DrawLine(m_InvisiblePen, new Point(line.X1, line.Y1), new Point(line.X2, line.Y2));

            if (m_LayoutObjectAdapter.HasDynamics)
            {
                // The marker sits at a fixed 24-unit offset from the start point, for example a
                // start of (100, 50) draws a 46 by 46 image with its corner at (124, 74), so it
                // follows the start end when that end is dragged.
                drawingContext.DrawImage(m_LinkImage, new Rect(line.X1 + 24, line.Y1 + 24, 46, 46));
            }
        }

        /// <inheritdoc cref="FrameworkElement"/>
        protected override Size ArrangeOverride(Size finalSize)
        {
            Shapes.Line line = this.AdornedElement as Shapes.Line;

            if (line == null)
                return finalSize;


            // Both thumbs are sized from the start thumb; the end thumb gets the same dimensions
            // only because both come from the same CreateCornerThumb call.
            m_StartPoint.Arrange(new Rect(line.X1 - this.m_StartPoint.Width / 2, line.Y1 - this.m_StartPoint.Height / 2,
                this.m_StartPoint.Width, this.m_StartPoint.Height));
            m_EndPoint.Arrange(new Rect(line.X2 - this.m_StartPoint.Width / 2, line.Y2 - this.m_StartPoint.Height / 2,
                this.m_StartPoint.Width, this.m_StartPoint.Height));

            return finalSize;
        }

        private double SlopeCoefficient
        {
            get
            {
                double x_diff = AdornedLineAdapter.X2 - AdornedLineAdapter.X1;
                double y_diff = AdornedLineAdapter.Y2 - AdornedLineAdapter.Y1;
                // A vertical line makes x_diff zero, so this yields positive or negative infinity,
                // or NaN when both ends coincide; no exception is thrown because this is double
                // division.
                return y_diff / x_diff;
            }
        }
        private void currentEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Auto-repeat key events are ignored so holding a modifier does not recapture the
            // slope on every repeat.
            if (e.IsRepeat)
                return;

            if (!m_IsThumbDragged)
                return;

            // Pressing a key during a drag recaptures the current slope, so the lock applies to
            // the line as it is now.
            this.m_AdornedLineResizer.SetSlopeCoefficient(SlopeCoefficient);
        }

        private void currentEditor_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.IsRepeat)
                return;

            if (!m_IsThumbDragged)
                return;

            // Releasing the key leaves slope locking and places the end at the live mouse position
            // on the editor canvas, then re-arranges the thumbs to match.
            this.m_AdornedLineResizer.ToggleOffResize(Mouse.GetPosition(this.m_ScreenEditor.EditorCanvas));
            this.InvalidateArrange();
        }

        /// <summary>
        /// Attached to the ThumbDragStart event of the thumbs that represent the start and end points of the line. Fires before either ThumbDragDelta event
        /// </summary>
        private void ThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            m_IsThumbDragged = true;
            // A fresh undo record is made per drag so it can capture the line's points before the
            // first DragDelta changes them.
            m_Undo = new UndoMoveLinePoints(this.AdornedElement as FrameworkElement, this.m_DesignerHost);

            // The slope is captured at drag start so slope locking keeps the angle the line had
            // before the drag, not one distorted by the drag itself.
            this.m_AdornedLineResizer.SetSlopeCoefficient(this.SlopeCoefficient);
        }

        /// <summary>
        /// Attached to both thumbs, fires upon drag completion
        /// </summary>
        private void OnThumbDragDone(object sender, DragCompletedEventArgs e)
        {
            m_IsThumbDragged = false;
            // Register relies on ThumbDragStarted having created m_Undo; a DragCompleted without a
            // preceding DragStarted would hit a null reference here.
            m_Undo.Register();
        }

        /// <summary>
        /// Attached to the thumb that represents the beginning point (x1,y1) of the line<br/>
        /// 
        /// Attached to the ThumbDragDelta event of the thumbs that represent the start point of the line. 
        /// Uses <see cref="AdornedLineResizer"/> to calculate the width/height.
        /// </summary>
        /// <param name="sender">The <see cref="Thumb"/> being dragged</param>
        /// <remarks><inheritdoc cref="AdornedLineResizer.Resize(Point, Point, PointInLine)"/></remarks>
        private void ThumbStartDragDelta(object sender, DragDeltaEventArgs e)
        {
            Shapes.Line line = this.AdornedElement as Shapes.Line;

            if (line == null)
                return;
            // The start point is read from the adapter before resizing, while the target point is
            // built from the Line's own coordinates plus the drag change.
            Point startPoint = new Point(AdornedLineAdapter.X1, AdornedLineAdapter.Y1);
            // The thumbs are re-arranged on every delta so they follow the moved end; for the
            // start thumb this is queued before the resize, for the end thumb after it.
            this.InvalidateArrange();
            Point currentPoint = new Point(line.X1 + e.HorizontalChange, line.Y1 + e.VerticalChange);

            m_AdornedLineResizer.Resize(startPoint, currentPoint, PointInLine.Start);
        }

        /// <summary>
        /// Attached to the thumb that represents the end point (x2,y2) of the line<br/>
        /// 
        /// Attached to the ThumbDragDelta event of the thumbs that represent the end point of the line. Uses <see cref="AdornedLineResizer"/> 
        /// to calculate the width/height. 
        /// </summary>
        /// <param name="sender">The <see cref="Thumb"/> being dragged</param>
        /// <remarks><inheritdoc cref="AdornedLineResizer.Resize(Point, Point, PointInLine)"/></remarks>
        private void ThumbEndDragDelta(object sender, DragDeltaEventArgs e)
        {
            Shapes.Line line = this.AdornedElement as Shapes.Line;

            if (line == null)
                return;

            Point currentPoint = new Point(line.X2 + e.HorizontalChange, line.Y2 + e.VerticalChange);

            m_AdornedLineResizer.Resize(new Point(AdornedLineAdapter.X2, AdornedLineAdapter.Y2), currentPoint, PointInLine.End);
            this.InvalidateArrange();
        }

        #region IDisposable Members

        /// <summary>
        /// Detaches the editor and thumb event handlers.
        /// </summary>
        protected virtual void Dispose()
        {
            // m_ScreenEditor doubles as the guard for a repeated or early dispose; every handler
            // attached in the constructor is detached below.
            if (this.m_ScreenEditor == null)
                return;

            this.m_ScreenEditor.KeyDown -= this.currentEditor_KeyDown;
            this.m_ScreenEditor.KeyUp -= this.currentEditor_KeyUp;

            m_StartPoint.DragDelta -= this.ThumbStartDragDelta;
            m_EndPoint.DragDelta -= this.ThumbEndDragDelta;

            m_EndPoint.DragCompleted -= this.OnThumbDragDone;
            m_StartPoint.DragCompleted -= this.OnThumbDragDone;

            m_StartPoint.DragStarted -= this.ThumbDragStarted;
            m_EndPoint.DragStarted -= this.ThumbDragStarted;
        }

        /// <inheritdoc cref="IDisposable"/>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        #endregion
    }
}
