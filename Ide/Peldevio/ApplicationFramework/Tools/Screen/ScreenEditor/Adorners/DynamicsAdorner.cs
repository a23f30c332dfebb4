/*
 * Shows a translucent preview of an element while it is moved or resized in the designer. A
 * clipped, light-gray, half-opaque canvas holds a ghost rectangle. The rectangle is painted with a
 * live visual brush of the adorned element and is placed at the element's left and top. Derived
 * adorners change the ghost and raise Changed through FireChanged. They may also override the
 * empty StartAnimation and EndAnimation hooks, which the IDynamicsAdorner members call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    public class DynamicsAdorner : AdornerBase, IDynamicsAdorner
    {
        private const int m_CanvasChildIndex = 2;
        public static readonly Duration AnimationDuration = new Duration(new TimeSpan(0, 0, 1));
        private readonly System.Windows.Controls.Canvas m_Canvas;
        protected Rectangle m_GhostElement;
        protected ILayoutObjectAdapter m_AdornedLayoutAdapter;
        protected ILayoutObjectAdapter m_GhostLayoutAdapter;
        private EventHandler m_Changed;

        public DynamicsAdorner(UIElement adornedElement, IPeldevioDesignerHost designerHost)
            : base(adornedElement, designerHost)
        {
            m_AdornedLayoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(AdornedElement);

            m_Canvas = new System.Windows.Controls.Canvas();
            m_GhostElement = new Rectangle();

            // A VisualBrush keeps drawing the adorned element's current look, so the ghost mirrors
            // it without copying its content.
            var adornedVisual = new VisualBrush(AdornedElement);
            m_GhostElement.Fill = adornedVisual;

            DynamicsCanvas.Opacity = 0.5;
            DynamicsCanvas.ClipToBounds = true;
            DynamicsCanvas.Background = Brushes.LightGray;
            m_GhostLayoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(m_GhostElement);
            // The ghost is at least 4 in each direction, so an element with zero or tiny bounds
            // still gives something visible to drag.
            m_GhostElement.Width = Math.Max(m_AdornedLayoutAdapter.BoundingWidth, 4.0);
            m_GhostElement.Height = Math.Max(m_AdornedLayoutAdapter.BoundingHeight, 4.0);

            System.Windows.Controls.Canvas.SetLeft(m_GhostElement, m_AdornedLayoutAdapter.Left);
            System.Windows.Controls.Canvas.SetTop(m_GhostElement, m_AdornedLayoutAdapter.Top);
            DynamicsCanvas.Children.Add(m_GhostElement);

            // With automatic layout of the brush content turned off, painting the ghost does not
            // lay out the adorned element again. The brush opacity of 0.8 combines with the canvas
            // opacity of 0.5, giving about 0.4 overall.
            adornedVisual.AutoLayoutContent = false;
            adornedVisual.Opacity = 0.8;

            m_VisualChildren.Add(DynamicsCanvas);
        }

        protected System.Windows.Controls.Canvas DynamicsCanvas
        {
            get { return m_Canvas; }
        }

        public FrameworkElement GhostElement
        {
            get { return m_GhostElement; }
        }

        protected virtual event EventHandler Changed
        {
            add { m_Changed += value; }
            remove { m_Changed -= value; }
        }

        protected virtual void StartAnimation()
        {
        }

        protected virtual void EndAnimation()
        {
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Offsets the canvas by minus the element's Left and Top, so a ghost placed at (Left,
            // Top) on the canvas lands on the adorner's origin. For example, with Left 50 and Top
            // 30, the canvas is arranged at (-50, -30) and the ghost draws at (0, 0).
            DynamicsCanvas.Arrange(new Rect(-m_AdornedLayoutAdapter.Left, -m_AdornedLayoutAdapter.Top, Canvas.ActualWidth, Canvas.ActualHeight));
            return base.ArrangeOverride(Canvas.RenderSize);
        }

        protected void FireChanged()
        {
            if (m_Changed != null)
                m_Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// The explicit interface members forward to the protected virtual event and methods, so
        /// overrides in derived adorners also take effect when callers use the interface.
        /// </summary>
        event EventHandler IDynamicsAdorner.Changed
        {
            add { Changed += value; }
            remove { Changed -= value; }
        }

        void IDynamicsAdorner.StartAnimation()
        {
            StartAnimation();
        }

        void IDynamicsAdorner.EndAnimation()
        {
            EndAnimation();
        }
    }
}
