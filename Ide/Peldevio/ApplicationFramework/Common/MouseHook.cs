using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// Low level windows hook to access mouse activity.
    /// </summary>
    public class MouseHook : LocalWindowsHook
    {
        /// <summary>
        /// Defines the WM_MOUSEFIRST constant as 512.
        /// </summary>
        private const int WM_MOUSEFIRST = 512;
        /// <summary>
        /// Defines the WM_LBUTTONDOWN constant as 513.
        /// </summary>
        private const int WM_LBUTTONDOWN = 513;
        /// <summary>
        /// Defines the WM_RBUTTONDOWN constant as 516.
        /// </summary>
        private const int WM_RBUTTONDOWN = 516;
        /// <summary>
        /// Defines the WM_MBUTTONDOWN constant as 519.
        /// </summary>
        private const int WM_MBUTTONDOWN = 519;
        /// <summary>
        /// Defines the WM_LBUTTONUP constant as 514.
        /// </summary>
        private const int WM_LBUTTONUP = 514;
        /// <summary>
        /// Defines the WM_RBUTTONUP constant as 517.
        /// </summary>
        private const int WM_RBUTTONUP = 517;
        /// <summary>
        /// Defines the WM_MBUTTONUP constant as 520.
        /// </summary>
        private const int WM_MBUTTONUP = 520;
        /// <summary>
        /// Defines the WM_LBUTTONDBLCLK constant as 515.
        /// </summary>
        private const int WM_LBUTTONDBLCLK = 515;
        /// <summary>
        /// Defines the WM_RBUTTONDBLCLK constant as 518.
        /// </summary>
        private const int WM_RBUTTONDBLCLK = 518;
        /// <summary>
        /// Defines the WM_MBUTTONDBLCLK constant as 521.
        /// </summary>
        private const int WM_MBUTTONDBLCLK = 521;
        /// <summary>
        /// Defines the WM_MOUSEWHEEL constant as 522.
        /// </summary>
        private const int WM_MOUSEWHEEL = 522;
        /// <summary>
        /// This event will get fired anytime the mouse is moved,
        /// or a mouse button is pressed or released.
        /// </summary>
        /// <seealso cref="MouseHookEventArgs"/>
        public event EventHandler<MouseHookEventArgs> MouseActivity;
        /// <summary>
        /// Returns false if mouse activity should be allowed to
        /// propagate to other applications, true otherwise.
        /// </summary>
        /// <param name="message">The Windows Message that was
        /// intercepted.</param>
        /// <returns>False if mouse activity should be allowed to
        /// propagate to other applications, true otherwise.</returns>
        [System.Diagnostics.DebuggerStepThrough]
        protected override bool FilterMessage(ref Message message)
        {
            // Each message is mapped to a button, a status and a wheel delta; anything not set
            // below keeps these defaults, so a move reports no button and NoButton.
            MouseButtonStatus mouseStatus = MouseButtonStatus.NoButton;
            short wheelDelta = 0;
            int msg = message.Msg;
            var buttons = MouseButtons.None;
            // With no listener the message is never inspected and always passes on to other
            // applications.
            if (MouseActivity != null)
            {
                // The switch works on the offset from WM_MOUSEFIRST (512), so case 1 is 513
                // (WM_LBUTTONDOWN), case 5 is 517 (WM_RBUTTONUP) and case 10 is 522
                // (WM_MOUSEWHEEL); changing a constant above does not change these cases.
                switch (msg - WM_MOUSEFIRST)
                {
                    case 1:
                    {
                        buttons = MouseButtons.Left;
                        mouseStatus = MouseButtonStatus.Down;
                        break;
                    }
                    case 2:
                    {
                        buttons = MouseButtons.Left;
                        mouseStatus = MouseButtonStatus.Up;
                        break;
                    }
                    case 4:
                    {
                        buttons = MouseButtons.Right;
                        mouseStatus = MouseButtonStatus.Down;
                        break;
                    }
                    case 5:
                    {
                        buttons = MouseButtons.Right;
                        mouseStatus = MouseButtonStatus.Up;
                        break;
                    }
                    // Offset 3 is a left double click; the status stays NoButton.
                    case 3:
                    {
                        buttons = MouseButtons.Left;
                        break;
                    }
                    // Offset 6 is a right double click; no click count of 2 is set for it below,
                    // so it reports a count of 1.
                    case 6:
                    {
                        buttons = MouseButtons.Right;
                        break;
                    }
                    // The wheel delta is the signed high word of WParam; the short cast keeps its
                    // sign, so a value of 65416 becomes -120.
                    case 10:
                    {
                        wheelDelta = (short)GetHigherWord(message.WParam);
                        break;
                    }
                    // Middle button down, up and double click (519 to 521) are passed through
                    // without raising an event.
                    case 7:
                    case 8:
                    case 9:
                        return false;
                    // Offset 0 is a plain mouse move and raises an event with no button.
                    case 0:
                        break;
                    // Messages outside 512 to 522 are passed through without raising an event.
                    default:
                        return false;
                }
                var clickCount = 0;
                // A move or a wheel turn has no button and so a count of 0; a button press,
                // release or double click gets 1, or 2 for a double click.
                if (buttons == MouseButtons.None)
                {
                    clickCount = 0;
                }
                else if (message.Msg == WM_LBUTTONDBLCLK || message.Msg == WM_MBUTTONDBLCLK)
                {
                    clickCount = 2;
                }
                else
                {
                    clickCount = 1;
                }
                var point = new POINT();
                // Zero words leave the coordinate at its default of zero, so the result is the
                // same as assigning them directly.
                if (GetLowerWord(message.LParam) != 0)
                {
                    point.X = (int)GetLowerWord(message.LParam);
                }
                if (GetHigherWord(message.LParam) != 0)
                {
                    point.Y = (int)GetHigherWord(message.LParam);
                }
                // LParam holds client coordinates of the target window; they are turned into
                // screen coordinates, and if that fails no event is raised and the message passes
                // on.
                if (ClientToScreen(message.HWnd, ref point))
                {
                    var eventArgs = new MouseHookEventArgs(buttons, clickCount, point.X, point.Y, wheelDelta, mouseStatus);
                    MouseActivity(this, eventArgs);
                    // A listener that sets Handled makes this return true, which holds the message
                    // back from further handling.
                    return eventArgs.Handled;
                }
            }
            return false;
        }
    }
}
