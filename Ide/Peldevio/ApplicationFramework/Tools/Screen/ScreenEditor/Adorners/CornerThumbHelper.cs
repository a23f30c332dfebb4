/*
 * Turns drags on corner thumbs into resizes of one layout object. On each drag step, the thumb's
 * change factors scale the raw movement, the result is added to the object's current size, each
 * side is held at a minimum of 2, and the size is snapped when a snap service is present. The
 * resizer then applies it while anchored at the thumb's fixed corner, and the delta is passed on
 * to listeners. When the drag ends, snap lines are hidden. A key-up in the screen editor, if one
 * was given, switches off the resizer's active resize.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    public class CornerThumbHelper : CornerThumbHelperBase
    {
        private readonly ILayoutObjectAdapter m_LayoutObjectAdapter;
        private readonly IScreenEditor m_ScreenEditor;
        private readonly AdornedElementResizer m_AdornedElementResizer;

        /// <summary>
        /// Chains to the two-argument constructor first, so the adapter and resizer exist before
        /// the key handler can fire; a null editor leaves no handler attached, and Dispose checks
        /// for that same case.
        /// </summary>
        public CornerThumbHelper(ILayoutObjectAdapter layoutObjectAdapter, IServiceProvider serviceProvider, IScreenEditor screenEditor)
            : this(layoutObjectAdapter, serviceProvider)
        {
            m_ScreenEditor = screenEditor;

            if (m_ScreenEditor == null)
                return;

            m_ScreenEditor.KeyUp += HandleScreenEditorKeyUp;
        }

        public CornerThumbHelper(ILayoutObjectAdapter layoutObjectAdapter, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            m_LayoutObjectAdapter = layoutObjectAdapter;
            m_AdornedElementResizer = new AdornedElementResizer(new ModifierKeysInfo());
        }

        /// <summary>
        /// Adds the deltas to the adapter's unscaled Width and Height and clamps each to at least
        /// 2. For example, a width of 100 with a delta of -120 gives -20, which becomes 2.
        /// </summary>
        protected Size GetNewSize(CornerThumb thumb, double deltaWidth, double deltaHeight)
        {
            double width = m_LayoutObjectAdapter.Width + deltaWidth;
            if (width < 2.0)
                width = 2.0;

            double height = m_LayoutObjectAdapter.Height + deltaHeight;
            if (height < 2.0)
                height = 2.0;

            // The snap service is looked up on every call, so snapping follows whatever the
            // service provider currently offers; without one, the clamped size is returned
            // unsnapped.
            var snapService = m_ServiceProvider.GetService(typeof(ISnapService)) as ISnapService;

            if (snapService != null)
            {
                // The snap service receives the fixed corner, the proposed size, the current
                // bounding box and the rectangles from GetBoundingRectangles, and its returned
                // size replaces the clamped one.
                IList<Rect> boundingRectangles = GetBoundingRectangles(m_LayoutObjectAdapter.BoundingBox);
                return snapService.GetNewSize(thumb.FixedCorner, new Size(width, height), m_LayoutObjectAdapter.BoundingBox, boundingRectangles);
            }

            return new Size(width, height);
        }

        private void HideSnapLines()
        {
            var snapService = m_ServiceProvider.GetService(typeof(ISnapService)) as ISnapService;

            if (snapService != null)
                snapService.SnapLineVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Uses the scaled offset and size, whereas GetNewSize works from the unscaled Width and
        /// Height.
        /// </summary>
        protected override Rect GetAdornedElementRect()
        {
            return new Rect(m_LayoutObjectAdapter.ScaledOffset, m_LayoutObjectAdapter.ScaledSize);
        }

        protected override void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            // The cast yields null when the sender is not a CornerThumb, and that null is what the
            // base method receives.
            base.OnThumbDragStarted(sender as CornerThumb, e);
        }

        protected override void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            var cornerThumb = sender as CornerThumb;
            if (cornerThumb == null)
                return;

            double deltaWidth = e.HorizontalChange * cornerThumb.HorizontalChangeFactor;
            double deltaHeight = e.VerticalChange * cornerThumb.VerticalChangeFactor;
            Size newSize = GetNewSize(cornerThumb, deltaWidth, deltaHeight);

            // Anchoring at FixedCorner keeps the side opposite the dragged handle in place while
            // the new size is applied.
            m_AdornedElementResizer.Resize(m_LayoutObjectAdapter, newSize.Width, newSize.Height, cornerThumb.FixedCorner);

            FireThumbDragDelta(sender, e);
        }

        protected override void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Snap lines are hidden before the completion is passed on to listeners.
            HideSnapLines();
            FireThumbDragCompleted(sender, e);
        }

        private void HandleScreenEditorKeyUp(object sender, KeyEventArgs e)
        {
            // Releasing any key in the editor ends the resizer's active resize.
            m_AdornedElementResizer.ToggleOffActiveResize();
        }

        /// <summary>
        /// Only the key-up subscription is undone here; it exists only when a screen editor was
        /// passed in.
        /// </summary>
        protected override void Dispose()
        {
            if (m_ScreenEditor == null)
                return;

            m_ScreenEditor.KeyUp -= HandleScreenEditorKeyUp;
        }
    }
}
