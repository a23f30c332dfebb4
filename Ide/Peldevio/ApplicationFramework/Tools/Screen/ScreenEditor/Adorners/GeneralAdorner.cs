/*
 * Draws a faint white overlay over a designer element and handles simple mouse interaction for it.
 * It passes mouse enter, move and leave to a tooltip helper for resetting. A right button press
 * closes the tooltip, and a double click asks the ribbon service, when available, to show its
 * default tab. Drops are allowed on the adorner itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.ToolTip;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    public class GeneralAdorner : System.Windows.Documents.Adorner
    {
        protected SolidColorBrush m_RenderBrush;
        protected Pen m_RenderPen;
        private readonly ScreenToolTipHelper m_ToolTipHelper;
        protected IServiceProvider m_ServiceProvider;

        public GeneralAdorner(UIElement adornedElement, IServiceProvider serviceProvider)
            : base(adornedElement)
        {
            m_ServiceProvider = serviceProvider;
            AllowDrop = true;
            m_ToolTipHelper = new ScreenToolTipHelper(this, serviceProvider);
            // White at 0.2 opacity is used for both the fill and the 2-wide outline, so the
            // overlay tints the element without hiding it.
            m_RenderBrush = new SolidColorBrush(Colors.White);
            m_RenderBrush.Opacity = 0.2;
            m_RenderBrush.FreezeFreezable();
            m_RenderPen = new Pen(m_RenderBrush, 2);
            m_RenderPen.FreezeFreezable();
            // Tooltips stay up for 6000 milliseconds, which is six seconds.
            ToolTipService.SetShowDuration(this, 6000);
            MouseDown += HandleMouseDown;
        }

        /// <summary>
        /// Both checks run on the same press: a right-button double click closes the tooltip and
        /// also opens the ribbon tab.
        /// </summary>
        private void HandleMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
                m_ToolTipHelper.CloseToolTip();

            if (e.ClickCount > 1)
                ShowPropertySheet();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            m_ToolTipHelper.Reset();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            m_ToolTipHelper.Reset();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            m_ToolTipHelper.Reset();
            base.OnMouseMove(e);
        }

        private void ShowPropertySheet()
        {
            var ribbonService = m_ServiceProvider.GetService(typeof(IRibbonService)) as IRibbonService;

            if (ribbonService == null)
                return;

            ribbonService.ShowDefaultTab();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The rectangle starts at the adorner's origin and takes the adorned element's
            // DesiredSize, not its rendered size.
            var renderRect = new Rect(AdornedElement.DesiredSize);
            drawingContext.DrawRectangle(m_RenderBrush, m_RenderPen, renderRect);
        }
    }
}
