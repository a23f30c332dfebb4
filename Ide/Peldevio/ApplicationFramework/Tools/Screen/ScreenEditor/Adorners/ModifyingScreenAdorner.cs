/*
 * Draws and drives the editing frame around the active screen: a rectangle sized to the screen,
 * left, top and top-left resize thumbs, and distance labels measured against the target terminal.
 * Dragging the frame body with the left mouse button moves the screen by writing a new
 * ScreenPosition to the active screen on each mouse move. Rendering reads the screen size and
 * position from CommandFacade, copies the size into m_LayoutObjectAdapter, and then the base class
 * and the distance overrides draw from that adapter. The terminal size comes from ITargetService,
 * which is fetched once and cached.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Layout;
using System.Windows.Controls.Primitives;
using Core.Api.ProjectTarget;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    public class ModifyingScreenAdorner : ModifyingRectangleAdorner
    {
        private Point _mouseLeftButtonDownPoint;
        private bool _isMouseDown;
        private const double CaptionHeight = 24;
        private ITargetService _targetService;

        public ModifyingScreenAdorner(UIElement adornedElement, Core.Component.Api.Design.IPeldevioDesignerHost designerHost)
            : base(adornedElement, designerHost)
        {
        }

        protected override CornerThumbHelperBase CreateCornerThumbHelper()
        {
            // The screen editor uses its own corner thumb helper, built from this adorner's
            // ServiceProvider.
            return new ScreenCornerThumbHelper(ServiceProvider);
        }

        protected override void BuildResizeThumbs()
        {
            // Only the left, top and top-left thumbs exist, so the screen is resized from those
            // edges and never from the right or bottom.
            m_CornerThumbs = new List<CornerThumb>
            {
                m_CornerThumbHelper.AddCornerThumb(Cursors.SizeWE, Corner.Left),
                m_CornerThumbHelper.AddCornerThumb(Cursors.SizeNS, Corner.Top),
                m_CornerThumbHelper.AddCornerThumb(Cursors.SizeNWSE, Corner.TopLeft)
            };
        }

        protected override bool IsPrimarySelection
        {
            get
            {
                // Always true, so the screen adorner is always treated as the primary selection.
                return true;
            }
        }

        protected override void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            // Size information is shown only while a thumb is being dragged and is hidden again
            // when the drag completes.
            m_ShowSizeInfo = true;
        }

        protected override void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            m_ShowSizeInfo = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The frame starts at (2, 2) and takes its size from CommandFacade's ScreenSize, not
            // from the adorned element's render size.
            var canvasTopLeftCorner = new Point(2, 2);
            Size screenSize;
            Rect renderBox;

            screenSize = new Size(CommandFacade.Instance.ScreenSize.Width, CommandFacade.Instance.ScreenSize.Height);

            renderBox = new Rect(canvasTopLeftCorner, screenSize);

            drawingContext.DrawRectangle(m_InvisibleBrush, RenderPen, renderBox);

            var distanceFromTop = CommandFacade.Instance.ActiveScreen.ScreenPosition.Y;
            var distanceFromLeft = CommandFacade.Instance.ActiveScreen.ScreenPosition.X;

            DrawDistanceAndSizeInformation(drawingContext, distanceFromTop, distanceFromLeft);
        }

        protected override void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Invalidating first makes the frame and size labels redraw with the size the drag
            // produces.
            InvalidateVisual();
            base.OnThumbDragDelta(sender, e);
        }

        protected override void DrawDistanceAndSizeInformation(DrawingContext drawingContext,
            double distanceFromTop, double distanceFromLeft)
        {
            // The adapter is overwritten with the current screen size before the base class draws,
            // so the base drawing and the overrides below all read the same width and height.
            m_LayoutObjectAdapter.Width = CommandFacade.Instance.ScreenSize.Width;

            m_LayoutObjectAdapter.Height = CommandFacade.Instance.ScreenSize.Height;

            base.DrawDistanceAndSizeInformation(drawingContext, distanceFromTop, distanceFromLeft);
        }

        protected override void DrawTopDistance(DrawingContext drawingContext, double distanceFromTop)
        {
            drawingContext.DrawLine(m_DistanceRenderPen,
               new Point(m_LayoutObjectAdapter.Width / 24, -(distanceFromTop + 18)),
               new Point(m_LayoutObjectAdapter.Width / 24, 2));

            var position = new Point(m_LayoutObjectAdapter.Width / 24, (-distanceFromTop - 50) / 24);
            DrawPositionText(drawingContext, distanceFromTop, position);
        }

        protected override void DrawRightDistance(DrawingContext drawingContext, double distanceFromLeft)
        {
            double screenWidth;
            double distanceFromRight;
            double lineEndX;
            var screenSize = Terminal.ScreenSize;

            // Example: terminal width 800, screen width 640, left distance 100 gives
            // distanceFromRight 60, and the line runs from x 640 (the screen's right edge) to 700
            // (the terminal's right edge) in local coordinates.
            lineEndX = distanceFromLeft + m_LayoutObjectAdapter.Width;
            screenWidth = screenSize.Width;
            distanceFromRight = screenWidth - (m_LayoutObjectAdapter.Width + distanceFromLeft);
            DrawPositionText(drawingContext, distanceFromRight, new Point(
                               m_LayoutObjectAdapter.Width + distanceFromRight / 24,
                               m_LayoutObjectAdapter.Height / 24));

            drawingContext.DrawLine(m_DistanceRenderPen,
               new Point(-distanceFromLeft + lineEndX, m_LayoutObjectAdapter.Height / 24),
               new Point(screenWidth - distanceFromLeft, m_LayoutObjectAdapter.Height / 24));
        }

        protected override void DrawBottomDistance(DrawingContext drawingContext, double distanceFromTop)
        {
            var screenSize = Terminal.ScreenSize;

            double screenHeight = screenSize.Height;
            // Example: terminal height 600, top distance 50 and screen height 480 give
            // distanceFromBottom 70.
            double distanceFromBottom = screenHeight - distanceFromTop - m_LayoutObjectAdapter.Height;

            drawingContext.DrawLine(m_DistanceRenderPen,
               new Point(m_LayoutObjectAdapter.Width / 24, m_LayoutObjectAdapter.Height),
               new Point(m_LayoutObjectAdapter.Width / 24, screenHeight - (distanceFromTop + 18)));

            var position = new Point(m_LayoutObjectAdapter.Width / 24,
              -distanceFromBottom / 24 + screenHeight - (distanceFromTop + 18));

            DrawPositionText(drawingContext, distanceFromBottom, position);
        }

        private IInputElement Container
        {
            get
            {
                // Resolved three parent levels above the Canvas's parent, so the mouse-down and
                // mouse-move positions are measured against the same element and their difference
                // is the drag offset.
                return ((Canvas.Parent as FrameworkElement).Parent as FrameworkElement).Parent as IInputElement;
            }
        }

        protected override void OnAdornerMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isMouseDown = true;
            // Capturing the mouse keeps move events coming to this adorner when the pointer leaves
            // it during a drag.
            Mouse.Capture(this);
            _mouseLeftButtonDownPoint = Mouse.GetPosition(Container);
        }

        protected override void OnAdornerMouseMove(object sender, MouseEventArgs e)
        {
            Point point;
            System.Drawing.Point handledPoint;

            // Both checks are needed: _isMouseDown is set only by a left-button press on this
            // adorner, and the button state stops moves after the button is released.
            if (Mouse.LeftButton == MouseButtonState.Pressed && _isMouseDown)
            {
                point = Mouse.GetPosition(Container);
                // Each coordinate is truncated to int before subtracting. Example: ScreenPosition
                // (100, 50), last point (10, 10), current point (15.7, 8) gives the new position
                // (105, 48).
                handledPoint = new System.Drawing.Point(CommandFacade.Instance.ActiveScreen.ScreenPosition.X + (int)point.X -
                    (int)_mouseLeftButtonDownPoint.X,
                                             CommandFacade.Instance.ActiveScreen.ScreenPosition.Y + (int)point.Y -
                    (int)_mouseLeftButtonDownPoint.Y);

                // The reference point moves to the current point, so each move adds only the
                // offset since the previous event and not since the press.
                _mouseLeftButtonDownPoint = point;
                CommandFacade.Instance.ActiveScreen.ScreenPosition = handledPoint;
            }
        }

        protected override void OnAdornerMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isMouseDown = false;
            // Releasing capture ends the drag; later moves do nothing until the next left-button
            // press.
            Mouse.Capture(null);
        }

        private ITerminal Terminal
        {
            get
            {
                // Reads the current target's terminal description on every call, so the distances
                // follow a change of target.
                return TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
            }
        }

        private ITargetService TargetService
        {
            get
            {
                // The service is looked up on first use and cached in _targetService for later
                // calls.
                if (_targetService == null)
                {
                    _targetService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<ITargetService>();
                }
                return _targetService;
            }
        }
        
    }
}
