namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    using Peldevio.ApplicationFramework.Controls.Layout;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>
    /// Base for the helpers that own the resize thumbs of one adorned element. It creates the
    /// thumbs, places them around the element's rect and forwards their drag events. Subclasses
    /// supply the rect and the cleanup.
    /// </summary>
    public abstract class CornerThumbHelperBase : IDisposable
    {
        #region Events

        /// <summary>
        /// The drag started event
        /// </summary>
        public event DragStartedEventHandler ThumbDragStarted;

        /// <summary>
        /// The drag delta event
        /// </summary>
        public event DragDeltaEventHandler ThumbDragDelta;

        /// <summary>
        /// The drag completed event
        /// </summary>
        public event DragCompletedEventHandler ThumbDragCompleted;

        #endregion

        #region Constructor

        /// <summary>
        /// The thumb list is created here, so AddCornerThumb, Arrange and RemoveAllCornerThumbs
        /// never see null. The service provider is used only in GetBoundingRectangles, and a null
        /// one throws there.
        /// </summary>
        protected CornerThumbHelperBase(IServiceProvider serviceProvider)
        {
            this.m_ServiceProvider = serviceProvider;
            this.m_CornerThumbs = new List<CornerThumb>();
        }

        #endregion

        #region Static Functions/Methods

        /// <summary>
        /// Creates the corner thumb.
        /// </summary>
        /// <param name="cursor">The cursor.</param>
        /// <param name="corner">The corner.</param>
        public static CornerThumb CreateCornerThumb(Cursor cursor, Corner corner)
        {
            // This creates a thumb that is not subscribed or tracked. Use AddCornerThumb when the
            // helper should forward its drag events.
            var thumb = new CornerThumb(corner) { Cursor = cursor };

            // The factors must be set before the thumb is used, because drag handling reads them
            // to decide which edges move.
            SetChangeFactors(corner, thumb);

            return thumb;
        }

        /// <summary>
        /// Adds the corner thumb.
        /// </summary>
        /// <param name="cursor">The cursor.</param>
        /// <param name="corner">The corner.</param>
        public CornerThumb AddCornerThumb(Cursor cursor, Corner corner)
        {
            // Every thumb added here is both subscribed and stored in the list.
            // RemoveAllCornerThumbs can only unsubscribe the thumbs it finds in that list.
            var thumb = CreateCornerThumb(cursor, corner);

            thumb.DragCompleted += this.OnThumbDragCompleted;
            thumb.DragStarted += this.OnThumbDragStarted;
            this.m_CornerThumbs.Add(thumb);
            thumb.DragDelta += this.OnThumbDragDelta;

            return thumb;
        }

        /// <summary>
        /// Removes all corner thumbs.
        /// </summary>
        public void RemoveAllCornerThumbs()
        {
            // Handlers are detached before the list is cleared. If they were not, the cleared
            // thumbs would keep raising events into this helper and keep it alive.
            foreach (CornerThumb thumb in this.m_CornerThumbs)
            {
                thumb.DragStarted -= this.OnThumbDragStarted;
                thumb.DragDelta -= this.OnThumbDragDelta;
                thumb.DragCompleted -= this.OnThumbDragCompleted;
            }

            this.m_CornerThumbs.Clear();
        }

        /// <summary>
        /// Sets the change factors.
        /// </summary>
        /// <param name="corner">The corner.</param>
        /// <param name="cornerThumb">The corner thumb.</param>
        protected static void SetChangeFactors(Corner corner, CornerThumb cornerThumb)
        {
            // Each factor is -1 when the thumb moves the left or top edge, +1 for the right or
            // bottom edge, and 0 when that axis does not change. For example, TopRight gives
            // horizontal 1 and vertical -1.
            var vertical = 0;
            int horizontal = 0;

            switch (corner)
            {
                case Corner.CenterLeft:
                    horizontal = -1;
                    vertical = 0;
                    break;
                case Corner.CenterRight:
                    horizontal = 1;
                    vertical = 0;
                    break;
                case Corner.TopCenter:
                    horizontal = 0;
                    vertical = -1;
                    break;
                case Corner.BottomCenter:
                    horizontal = 0;
                    vertical = 1;
                    break;
                case Corner.TopLeft:
                    horizontal = -1;
                    vertical = -1;
                    break;
                case Corner.TopRight:
                    horizontal = 1;
                    vertical = -1;
                    break;
                case Corner.BottomLeft:
                    horizontal = -1;
                    vertical = 1;
                    break;
                case Corner.BottomRight:
                    horizontal = 1;
                    vertical = 1;
                    break;
                // An unknown corner leaves both factors at 0, so its thumb resizes nothing.
                // GetCornerRect throws for the same value.
                default:
                    break;
            }

            cornerThumb.HorizontalChangeFactor = horizontal;
            cornerThumb.VerticalChangeFactor = vertical;
        }

        #endregion

        #region Functions/Methods

        /// <summary>
        /// Arranges this instance.
        /// </summary>
        public void Arrange()
        {
            // The element rect is read once and shared by all thumbs, so every thumb is placed
            // against the same bounds in one pass.
            Rect rect = this.GetAdornedElementRect();
            foreach (CornerThumb thumb in this.m_CornerThumbs)
            {
                Rect cornerRect = GetCornerRect(thumb.Corner, rect);
                thumb.Arrange(cornerRect);
            }
        }

        /// <summary>
        /// Gets the bounding rectangles.
        /// </summary>
        /// <param name="boundingRectToBeExcluded">The bounding rect to be excluded.</param>
        /// <returns></returns>
        protected IList<Rect> GetBoundingRectangles(Rect boundingRectToBeExcluded)
        {
            // Without a designer view there are no other elements to compare against, so an empty
            // list is returned rather than null.
            var designerView = this.m_ServiceProvider.GetService(typeof(IScreenDesignerView)) as IScreenDesignerView;
            if (designerView != null)
            {
                IList<Rect> boundingBoxes = designerView.GetBoundingBoxes();
                // This removes only the first box equal in value to the given rect, and it changes
                // the list returned by the view. If the rect is not in the list, nothing is
                // removed.
                boundingBoxes.Remove(boundingRectToBeExcluded);
                return boundingBoxes;
            }

            return new List<Rect>();
        }

        /// <summary>
        /// Gets the corner rect.
        /// </summary>
        /// <param name="corner">The corner.</param>
        /// <param name="rect">The rect.</param>
        /// <returns></returns>
        public static Rect GetCornerRect(Corner corner, Rect rect)
        {
            // Each thumb gets a rect the same size as the element, shifted by half its width
            // and/or height plus ModifyingAdorner.Offset toward the matching side. For example,
            // take Left 10, Top 20, Width 100, Height 40. BottomRight is then placed at (10 + 50 +
            // Offset, 20 + 20 + Offset) with size 100x40, and TopCenter at (10, 20 - 20 - Offset).
            const double CornerHalfDenominator = 2.0;

            Point location;

            switch (corner)
            {
                // The side-center cases shift on one axis only and keep the element's Left or Top
                // on the other axis.
                case Corner.CenterLeft:
                    location =
                        new Point(
                            rect.Left - rect.Width / CornerHalfDenominator - ModifyingAdorner.Offset,
                            rect.Top);
                    break;

                case Corner.CenterRight:
                    location = new Point(
                            rect.Left + rect.Width / CornerHalfDenominator + ModifyingAdorner.Offset, rect.Top);
                    break;

                case Corner.TopCenter:
                    location =
                        new Point(
                            rect.Left,
                            rect.Top - rect.Height / CornerHalfDenominator - ModifyingAdorner.Offset);
                    break;

                case Corner.BottomCenter:
                    location = new Point(rect.Left,rect.Top + rect.Height / CornerHalfDenominator + ModifyingAdorner.Offset);
                    break;

                case Corner.TopLeft:
                    location = new Point(rect.Left - rect.Width / CornerHalfDenominator - ModifyingAdorner.Offset, rect.Top - rect.Height / CornerHalfDenominator - ModifyingAdorner.Offset);
                    break;

                case Corner.TopRight:
                    location = new Point(rect.Left + rect.Width / CornerHalfDenominator + ModifyingAdorner.Offset, rect.Top - rect.Height / CornerHalfDenominator - ModifyingAdorner.Offset);
                    break;

                case Corner.BottomLeft:
                    location = new Point(rect.Left - rect.Width / CornerHalfDenominator - ModifyingAdorner.Offset, rect.Top + rect.Height / CornerHalfDenominator + ModifyingAdorner.Offset);
                    break;

                case Corner.BottomRight:
                    location = new Point(
                        rect.Left + rect.Width / CornerHalfDenominator + ModifyingAdorner.Offset,
                        rect.Top + rect.Height / CornerHalfDenominator + ModifyingAdorner.Offset);
                    break;

                default:
                    // Any value outside the eight known corners fails here instead of placing a
                    // thumb at an undefined point.
                    throw new ArgumentOutOfRangeException(
                        "corner", TextsIde.CornerShouldBeOneOfPredefinedCorners);
            }

            // The size is the element's own size, not a fixed handle size, so thumb placement
            // depends on how the thumb lays out inside this rect.
            return new Rect(location, rect.Size);
        }

        /// <summary>
        /// Raises the <see cref="E:ThumbDragStarted" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragStartedEventArgs"/> instance containing the event data.</param>
        protected void FireThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            // This is raised only when a listener is attached. With no subscribers, drags are
            // handled without effect.
            if (this.ThumbDragStarted != null)
            {
                ThumbDragStarted(sender, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:ThumbDragDelta" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragDeltaEventArgs"/> instance containing the event data.</param>
        protected void FireThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (this.ThumbDragDelta != null)
            {
                this.ThumbDragDelta(sender, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:ThumbDragCompleted" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragCompletedEventArgs"/> instance containing the event data.</param>
        protected void FireThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (this.ThumbDragCompleted != null)
            {
                this.ThumbDragCompleted(sender, e);
            }
        }

        #endregion

        #region Handled Events

        /// <summary>
        /// Called when [thumb drag started].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragStartedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            // Overrides can act before or instead of forwarding. If an override does not call the
            // base method, listeners are not notified.
            this.FireThumbDragStarted(sender, e);
        }

        /// <summary>
        /// Called when [thumb drag delta].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragDeltaEventArgs"/> instance containing the event data.</param>
        protected virtual void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            this.FireThumbDragDelta(sender, e);
        }

        /// <summary>
        /// Called when [thumb drag completed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragCompletedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.FireThumbDragCompleted(sender, e);
        }

        #endregion
        
        #region IDisposable members

        /// <summary>
        /// Gets the adorned element rect.
        /// </summary>
        /// <returns></returns>
        protected abstract Rect GetAdornedElementRect();

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        void IDisposable.Dispose()
        {
            // The explicit interface call forwards to the subclass's Dispose. This keeps the
            // public surface free of Dispose while letting subclasses define the cleanup.
            this.Dispose();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        protected abstract void Dispose();

        #endregion

        protected IServiceProvider m_ServiceProvider;
        protected List<CornerThumb> m_CornerThumbs;
    }
}
