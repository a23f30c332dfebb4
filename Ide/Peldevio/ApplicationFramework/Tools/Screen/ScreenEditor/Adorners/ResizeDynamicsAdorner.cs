using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    /// <summary>
    /// Specifies a style of resizing which allows providing visual feedback when sizing the ghostElement and also allows animating it efficiently.
    /// </summary>
    public class ResizeDynamicsAdorner : DynamicsAdorner, IResizeDynamicsAdorner
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResizeDynamicsAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement">The element to which to attach the adorner.</param>
        /// <param name="designerHost">The designer host target.</param>
        public ResizeDynamicsAdorner(UIElement adornedElement, IPeldevioDesignerHost designerHost)
            : base(adornedElement, designerHost)
        {
            // The helper drives the ghost layout adapter, so dragging a thumb resizes the ghost
            // and not the adorned element.
            _cornerThumbHelper = new CornerThumbHelper(m_GhostLayoutAdapter, designerHost);
            // The started and completed handlers are hooked before the thumbs are created. The
            // delta handler is attached after AddCornerThumbs, so the thumbs already exist when it
            // is first able to fire.
            _cornerThumbHelper.ThumbDragStarted += OnThumbDragStarted;
            _cornerThumbHelper.ThumbDragCompleted += OnThumbDragCompleted;
            AddCornerThumbs();
            _cornerThumbHelper.ThumbDragDelta += OnThumbDragDelta;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the width of the ghost element.
        /// </summary>
        /// <value>The new value of the ghost element's width.</value>
        protected virtual double DynamicsWidth
        {
            get { return m_GhostLayoutAdapter.Width; }
            set
            {
                // Forces a pending arrange to finish before the ghost size is compared and
                // changed, so the comparison uses the current layout rather than a stale one.
                if (!IsArrangeValid)
                    UpdateLayout();

                // Setting the same value returns early and does not invalidate the arrange, so
                // repeated identical writes cost no layout pass.
                if (m_GhostLayoutAdapter.Width == value)
                    return;

                m_GhostLayoutAdapter.Width = value;
                InvalidateArrange();
            }
        }

        /// <summary>
        /// Gets or sets the height of the ghost element.
        /// </summary>
        /// <value>The new value of the ghost element's height.</value>
        protected virtual double DynamicsHeight
        {
            get { return m_GhostLayoutAdapter.Height; }
            set
            {
                // Same order as DynamicsWidth: the layout is brought up to date first, then the
                // value is compared, then the arrange is invalidated only if the height actually
                // changed.
                if (!IsArrangeValid)
                    UpdateLayout();

                if (m_GhostLayoutAdapter.Height == value)
                    return;

                m_GhostLayoutAdapter.Height = value;
                InvalidateArrange();
            }
        }

        #endregion Properties

        #region DynamicsAdorner Members

        /// <summary>
        /// Animates the ghostElement from the size of the adorned element to the dynamics size.
        /// </summary>
        protected override void StartAnimation()
        {
            // The ghost animates from the adorned element's current size to the target ghost size.
            // For example, an adorned width of 100 and a DynamicsWidth of 160 grows the ghost by
            // 60 over AnimationDuration.
            DoubleAnimation widthAnimation = new DoubleAnimation(m_AdornedLayoutAdapter.Width, DynamicsWidth,
                AnimationDuration);
            DoubleAnimation heightAnimation = default(DoubleAnimation);
            heightAnimation = new DoubleAnimation(m_AdornedLayoutAdapter.Height, DynamicsHeight,
                AnimationDuration);
            GhostElement.BeginAnimation(FrameworkElement.WidthProperty, widthAnimation);
            GhostElement.BeginAnimation(FrameworkElement.HeightProperty, heightAnimation);
        }

        /// <summary>
        /// Ends the animation by clearing the ghostElement's height and width animations.
        /// </summary>
        protected override void EndAnimation()
        {
            // Passing null to BeginAnimation removes the animation, so the property falls back to
            // its non-animated value and later size writes take effect.
            GhostElement.BeginAnimation(FrameworkElement.WidthProperty, null);
            GhostElement.BeginAnimation(FrameworkElement.HeightProperty, null);
        }

        /// <summary>
        /// Creates and adds corner thumbs.
        /// </summary>
        private void AddCornerThumbs()
        {
            // Three thumbs are added: right edge for width only, bottom edge for height only, and
            // the bottom-right corner for both. There are no top or left thumbs, so resizing never
            // moves the origin.
            m_VisualChildren.Add(
                _cornerThumbHelper.AddCornerThumb(Cursors.SizeWE, Corner.Right));

            m_VisualChildren.Add(
                _cornerThumbHelper.AddCornerThumb(Cursors.SizeNS, Corner.Bottom));

            m_VisualChildren.Add(
                _cornerThumbHelper.AddCornerThumb(Cursors.SizeNWSE, Corner.Right | Corner.Bottom));
        }

        /// <summary>
        /// Overridden so that it arranges the corner thumbs.
        /// </summary>
        /// <param name="finalSize">Final restraining size of this control.</param>
        /// <returns>Size of this control based upon its children.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The thumbs are positioned before the base arrange, so after every size change they
            // follow the ghost's new edges.
            _cornerThumbHelper.Arrange();

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Ends the animation when a corner thumb drag is started.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Contains event data for the DragStarted event.</param>
        private void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            // Any running animation is cleared when a drag starts, so the animation does not
            // overwrite the size the user is dragging to.
            EndAnimation();
        }

        /// <summary>
        /// Called when a corner thumb is dragged.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Contains event data for the DragDelta event.</param>
        private void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Only the arrange is invalidated during the drag, and the change is not announced
            // until the drag is completed.
            InvalidateArrange();
        }

        /// <summary>
        /// Starts the animation and fires the changed notification when a corner thumb drag is completed.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Contains event data for the DragCompleted event.</param>
        private void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // The animation starts before FireChanged, so listeners are notified once per
            // completed drag with the ghost already moving toward its final size.
            StartAnimation();
            FireChanged();
        }

        #endregion DynamicsAdorner Members

        #region IResizeDynamicsAdorner Members

        double IResizeDynamicsAdorner.DynamicsWidth
        {
            get { return DynamicsWidth; }
            set { DynamicsWidth = value; }
        }

        double IResizeDynamicsAdorner.DynamicsHeight
        {
            get { return DynamicsHeight; }
            set { DynamicsHeight = value; }
        }

        #endregion IResizeDynamicsAdorner Members

        #region Private Members

        /// <summary>
        /// The corner thumb helper instance.
        /// </summary>
        private readonly CornerThumbHelper _cornerThumbHelper;

        #endregion Private Members
    }
}
