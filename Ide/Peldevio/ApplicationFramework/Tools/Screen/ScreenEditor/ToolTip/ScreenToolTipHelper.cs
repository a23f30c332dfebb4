/*
 * Shows a delayed tooltip over an editor adorner that describes the element under the mouse. Reset
 * closes any open tooltip and, when the editor options allow tooltips, restarts a 500 ms start
 * timer. When that timer fires, the element under the cursor is hit-tested and shown in a
 * ScreenToolTip, and a 3000 ms stop timer closes it again. The editor is cached after its first
 * non-null lookup, while the designer view is fetched from the service provider on every use.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.ToolTip
{
    public class ScreenToolTipHelper
    {
        public ScreenToolTipHelper(Adorner adorner, IServiceProvider serviceProvider)
        {
            // A single ScreenToolTip is reused for every showing and is refreshed through
            // SetToolTipInfo.
            toolTip = new ScreenToolTip();

            screenToolTipAdorner = adorner;
            this.serviceProvider = serviceProvider;
            // This must run before any call to CloseToolTip or Reset, because both use the timers
            // and the ToolTip it creates.
            CreateToolTip();
        }

        public void CloseToolTip()
        {
            // When the tooltip is not open, this returns without touching the adorner's ToolTip.
            if (!tooltipControl.IsOpen)
            {
                return;
            }
            
            screenToolTipAdorner.ToolTip = null;
            tooltipControl.IsOpen = false;
        }

        public void Reset()
        {
            CloseToolTip();
            // Null options, or options with ShowToolTips off, leave no tooltip scheduled.
            if (CommandFacade.Instance.ScreenEditorOptions != null)
            {
                if (CommandFacade.Instance.ScreenEditorOptions.ShowToolTips)
                {
                    // Stopping before starting restarts the countdown, so repeated Reset calls
                    // keep delaying the tooltip until 500 ms pass without another call.
                    timerStart.Stop();
                    timerStart.Start();
                }
            }
        }
        
        private void CreateToolTip()
        {
            timerStart = new DispatcherTimer();
            timerStop = new DispatcherTimer();
            tooltipControl = new System.Windows.Controls.ToolTip();
            timerStart.Interval = TimeSpan.FromMilliseconds(toolTipStartInterval);
            timerStop.Interval = TimeSpan.FromMilliseconds(toolTipClosingInterval);
            // Drop shadows are disabled on both the adorner and the ToolTip, and the border and
            // background are cleared, so only the ScreenToolTip's own visuals appear.
            System.Windows.Controls.ToolTipService.SetHasDropShadow(screenToolTipAdorner, false);
            tooltipControl.HasDropShadow = false;
            tooltipControl.BorderBrush = null;
            tooltipControl.Background = null;
            
            timerStart.Tick += StartToolTip;
            timerStop.Tick += StopToolTip;
        }

        private void StartToolTip(object sender, EventArgs e)
        {
            // Stopping the timer first makes each Reset produce at most one showing instead of a
            // new attempt every 500 ms.
            timerStart.Stop();
            if (screenEditor == null)
            {
                return;
            }
            
            if (serviceProvider == null)
            {
                return;
            }
            
            if (screenDesignerView == null)
            {
                return;
            }
            
            // The cursor position is taken relative to the adorner and used as the corner of the
            // hit-test rectangle.
            var position = Mouse.GetPosition(screenToolTipAdorner);
            
            // A 5 by 5 rectangle at the cursor is tested against the editor canvas and the view's
            // elements. If nothing is hit, no tooltip is shown, and the first hit is the one
            // described.
            var hitTestResult = HitTester.HitTest(new Rect(position.X, position.Y, 5, 5),
                (FrameworkElement)screenEditor.EditorCanvas,
                screenDesignerView.Elements);
            
            if (hitTestResult.Count == 0)
            {
                return;
            }

            toolTip.SetToolTipInfo(hitTestResult[0]);

            screenToolTipAdorner.ToolTip = tooltipControl;
            tooltipControl.IsOpen = true;
            tooltipControl.Content = toolTip;
            // After 3000 ms, StopToolTip stops this timer and closes the tooltip.
            timerStop.Start();
        }

        private void StopToolTip(object sender, EventArgs e)
        {
            timerStop.Stop();
            CloseToolTip();
        }

        private IScreenEditor screenEditor
        {
            get
            {
                if (this.screenEditorBuffered == null)
                {
                    // The result is cached only once it is non-null, so the lookup repeats while
                    // the service is unavailable.
                    this.screenEditorBuffered = serviceProvider.GetService(typeof(IScreenEditor)) as IScreenEditor;
                }
                return this.screenEditorBuffered;
            }
        }

        /// <summary>
        /// This is not cached: each access queries the service provider again.
        /// </summary>
        private IScreenDesignerView screenDesignerView =>
            serviceProvider.GetService(typeof(IScreenDesignerView)) as IScreenDesignerView;

        private readonly IServiceProvider serviceProvider;
        private IScreenEditor screenEditorBuffered;
        private readonly ScreenToolTip toolTip;
        private readonly Adorner screenToolTipAdorner;
        private System.Windows.Controls.ToolTip tooltipControl;
        private DispatcherTimer timerStart;
        private DispatcherTimer timerStop;
        private const int toolTipStartInterval = 500;
        private const int toolTipClosingInterval = 3000;
    }
}
