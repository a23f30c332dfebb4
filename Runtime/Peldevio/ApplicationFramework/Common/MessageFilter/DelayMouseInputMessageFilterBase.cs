using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Core.Api.Service;
using Microsoft.WindowsCE.Forms;
using Peldevio.ApplicationFramework.Common.DelayInput;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using IMessageFilterCF = OpenNETCF.Windows.Forms.IMessageFilter;
using MessageCF = Microsoft.WindowsCE.Forms.Message;

namespace Peldevio.ApplicationFramework.Common.MessageFilter
{
    /// <summary>Implements a message filter that is used in
    /// Runtime and XEdit to check for any messages meant to trigger
    /// mouse input delay functionality.</summary>
    public class DelayMouseInputMessageFilterBase : IMessageFilterCF
    {
        /// <summary>
        /// The Win32 GWL_WNDPROC value.
        /// </summary>
        private const int GWL_WNDPROC = -12;

        /// <summary>
        /// The Win32 GWL_STYLE value.
        /// </summary>
        private const int GWL_STYLE = -16;

        /// <summary>
        /// The Win32 GWL_EXSTYLE value.
        /// </summary>
        private const int GWL_EXSTYLE = -20;
        
        /// <summary>
        /// Native Methods instance.
        /// </summary>
        private INativeAPI mNativeArgs;

        /// <summary>
        /// The delayed mouse down message, sent once the delay has elapsed.
        /// </summary>
        private FilterMessage preFilterMessage;

        /// <summary>
        /// The last captured mouse down message.
        /// </summary>
        private FilterMessage filterMessage;

        /// <summary>
        /// If we are currently processing a delayed message.
        /// </summary>
        private bool processingDelayedMessage;

        /// <summary>
        /// Handle to control that has been clicked on.
        /// </summary>
        private IntPtr clickedHandle;
        
        /// <summary>
        /// Object under mouse for delayed message.
        /// </summary>
        private object objectUnderMouseForDelayedMessage;

        /// <summary>
        /// Delay input logic object.
        /// </summary>
        private IDelayInputLogic delayInputLogic;

        /// <summary>
        /// Contains the default delay milliseconds for delay input.
        /// </summary>
        private readonly int delayInputDefaultPeriod;

        #region P/Invoke

        /// <summary>
        /// Gets the window long.
        /// </summary>
        /// <param name="hWnd">The window handler.</param>
        /// <param name="nIndex">Index of the window item to be set.</param>
        /// <returns>The 32 bit value to the windows long data.</returns>
        [DllImport("coredll.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern int GetWindowLongCE(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Gets the window long.
        /// </summary>
        /// <param name="hWnd">The window handler.</param>
        /// <param name="nIndex">Index of the window item to be set.</param>
        /// <returns>The value of the window long data.</returns>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern IntPtr GetWindowLongDesktop(IntPtr hWnd, int nIndex);

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DelayMouseInputMessageFilterBase"/> class.
        /// </summary>
        protected DelayMouseInputMessageFilterBase()
        {
            // Create the progress view now
            var progressView = DelayInputProgressWindow;

            // Get the default delay period
            var settings = GlobalsBase.Instance;
            // Without global settings the default period is 0, so only controls with their own
            // period are delayed.
            this.delayInputDefaultPeriod = settings != null ? settings.ProjectSettings.InputDelay : 0;
        }

        #region Public Properties

        /// <summary>
        /// Gets the native API service.
        /// </summary>
        private INativeAPI NativeArgs
        {
            get
            {
                // The service is looked up lazily on first use and then cached.
                return this.mNativeArgs ?? (this.mNativeArgs = ServiceContainerCF.GetService<INativeAPI>());
            }
        }

        /// <summary>
        /// Gets the DelayInput progress window.
        /// </summary>
        protected IDelayInputProgressWindow DelayInputProgressWindow
        {
            get
            {
                // Reading this property in the constructor creates the shared progress view up
                // front.
                return DelayInputView.Instance;
            }
        }
        
        /// <summary>
        /// The delay mouse input logic instance.
        /// </summary>
        private IDelayInputLogic DelayMouseInputLogic
        {
            get
            {
                if (this.delayInputLogic == null)
                {
                    // Created on first use, and the SendMouseDown handler is subscribed only once,
                    // so the delay end is not handled twice.
                    this.delayInputLogic = new DelayMouseInputLogicCF(DelayInputProgressWindow);
                    this.delayInputLogic.SendMouseDown += this.SendMouseDown;
                }

                return this.delayInputLogic;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Called to handle deferred mouse downs.
        /// </summary>
        /// <param name="objectUnderMouse">The object under the mouse.</param>
        /// <param name="screenPoint">The screen location of the mouse.</param>
        /// <returns>True if the mouse down was delayed.</returns>
        private bool StartMouseDownTimer(object objectUnderMouse, Point screenPoint)
        {
            if (objectUnderMouse != null)
            {
                // set up for later postprocessing
                this.preFilterMessage = this.filterMessage;

                // run delay input
                this.DelayMouseInputLogic.OnMouseDown(screenPoint.X, screenPoint.Y);

                // Returning true removes the original press from the queue; it is re-sent later by
                // SendDelayedMessage.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called to handle mouse ups.
        /// </summary>
        private void HandleMouseUp()
        {
            // Dropping the stored press before stopping the logic means a release during the delay
            // discards the press; it is never sent.
            this.preFilterMessage = null;
            this.DelayMouseInputLogic.OnProgressMouseUp();
        }

        /// <summary>
        /// Called when the delay has elapsed, sends the delayed mouse down
        /// if the mouse is still over the delayed object.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The position event arguments.</param>
        private void SendMouseDown(object sender, PositionEventArgs e)
        {
            Point mousePosition = Control.MousePosition;

            Point screenPoint;
            object objectUnderMouse;
            Control ownerForm;
            // Resolves the owner form again from the handle that was pressed, since the form or
            // control may have gone away during the delay; in that case nothing is sent.
            if (!this.GetScreenPoint(this.clickedHandle, mousePosition, out screenPoint, out objectUnderMouse, out ownerForm))
            {
                return;
            }

            var formObject = ownerForm as IFormObject;
            if (formObject == null)
            {
                return;
            }

            // The press is forwarded only if the object captured at mouse down is still under the
            // pointer now. A pointer that moved off the control cancels the press.
            if (formObject.HitTest(this.objectUnderMouseForDelayedMessage, ownerForm.PointToClient(mousePosition)))
            {
                this.SendDelayedMessage();
            }
        }

        /// <summary>
        /// Sends the delayed mouse down message to its window.
        /// </summary>
        private void SendDelayedMessage()
        {
            if (this.preFilterMessage != null)
            {
                // Set before SendMessage so that PreFilterMessage, reached again while the message
                // is dispatched, lets it through instead of delaying it once more.
                this.processingDelayedMessage = true;
                this.NativeArgs.SendMessage(this.preFilterMessage.Handle, (uint)this.preFilterMessage.Message, this.preFilterMessage.WParam, this.preFilterMessage.LParam);
            }

            // Cleared whether or not a message was sent, so a later elapsed delay cannot replay
            // the same press.
            this.preFilterMessage = null;
        }

        /// <summary>
        /// Gets the screen point and the object under the mouse for a window handle.
        /// </summary>
        /// <param name="handle">The window handle.</param>
        /// <param name="mousePoint">The mouse point relative to the window.</param>
        /// <param name="screenPoint">The mouse point in screen coordinates.</param>
        /// <param name="control">The object under the mouse.</param>
        /// <param name="ownerForm">The form owning the window.</param>
        /// <returns>True if the object under the mouse was found; otherwise, false.</returns>
        private bool GetScreenPoint(IntPtr handle, Point mousePoint, out Point screenPoint, out object control, out Control ownerForm)
        {
            Control clickedControl;
            if (PeldevioFormsWithHandles.GetControlFromHandle(handle, out clickedControl, out ownerForm))
            {
                var formObject = ownerForm as IFormObject;
                // A press on a child control is resolved to its main parent object and converted
                // to screen coordinates from that child's client area.
                if (formObject != null && clickedControl != ownerForm)
                {
                    control = formObject.GetMainParentObject(clickedControl);
                    screenPoint = clickedControl.PointToScreen(mousePoint);
                    return true;
                }

                // A press on the form itself is hit-tested against the form's own objects at the
                // client point.
                if (formObject != null && ownerForm != null)
                {
                    control = formObject.GetTopMostObjectUnderMouse(mousePoint);
                    control = formObject.GetMainParentObject(control);
                    screenPoint = ownerForm.PointToScreen(mousePoint);
                    return true;
                }
            }

            // All out values are reset on failure so callers never use stale values.
            control = null;
            ownerForm = null;
            screenPoint = new Point(0, 0);
            return false;
        }

        /// <summary>
        /// Called to handle mouse input messages.
        /// </summary>
        /// <param name="message">
        /// The message type to be processed.
        /// </param>
        /// <returns>True if the message is mouse input message, else false.</returns>
        private bool IsMouseInputMessage(int message)
        {
            switch (message)
            {
                case 0x201:
                case 0x202:
                case 0x203:
                case 0x204:
                case 0x205:
                case 0x206:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Given a message, see if the message is Mouse Down.
        /// </summary>
        /// <param name="message">
        /// The message to be evaluated.
        /// </param>
        /// <returns>True if the message is mouse down, else false.</returns>
        private bool IsMouseDown(int message)
        {
            switch (message)
            {
                // Button down and double-click messages count as presses, so a double click is
                // delayed in the same way.
                case 0x201:
                case 0x203:
                case 0x204:
                case 0x206:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Given a message, see if the message is mouse up.
        /// </summary>
        /// <param name="message">
        /// The message to be evaluated.
        /// </param>
        /// <returns>True if the message is mouse up, else false.</returns>
        private bool IsMouseUp(int message)
        {
            switch (message)
            {
                // Only the releases matching the press messages above are treated as mouse up.
                case 0x202:
                case 0x205:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Convert the <paramref name="value"/> parameter to a lower
        /// word.
        /// </summary>
        /// <param name="value">
        /// The IntPtr value to be converted.
        /// </param>
        /// <returns>A lower word of the specified value.</returns>
        protected static int GetLowerWord(IntPtr value)
        {
            // Only the low 16 bits are kept, so the result is always in 0 to 65535 and the sign is
            // not extended.
            return unchecked((int)(value.ToInt64() & 0xffff));
        }

        /// <summary>
        /// Convert the <paramref name="value"/> parameter to a higher
        /// word.
        /// </summary>
        /// <param name="value">
        /// The IntPtr value to be converted.
        /// </param>
        /// <returns>A higher word of the specified value.</returns>
        protected static int GetHigherWord(IntPtr value)
        {
            // The result is always in 0 to 65535 and the sign is not extended.
            return unchecked((int)((value.ToInt64() & 0xffff0000) >> 16));
        }

        /// <summary>
        /// Filters mouse messages, delaying mouse downs on controls
        /// that have delayed mouse input enabled.
        /// </summary>
        /// <param name="handle">A handle to the window.</param>
        /// <param name="message">A WM_XXX message number.</param>
        /// <param name="wParam">
        /// Additional information about the message; the exact meaning depends on the msg parameter.
        /// </param>
        /// <param name="lParam">
        /// Additional information about the message; the exact meaning depends on the msg parameter.
        /// </param>
        /// <returns>
        /// True if the message is filtered out; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        protected virtual bool PreFilterMessage(IntPtr handle, int message, IntPtr wParam, IntPtr lParam)
        {
            // only process if this is a delayed message
            if (this.processingDelayedMessage)
            {
                // The next message after SendDelayedMessage is treated as the re-sent mouse down
                // and passed through unfiltered, so the delayed press does not start a new delay.
                // The flag is cleared here, so only one message is exempted.
                this.processingDelayedMessage = false;
                return false;
            }

            if (!this.IsMouseInputMessage(message))
            {
                return false;
            }

            // The low word of lParam is x and the high word is y, both relative to the receiving
            // window. For example, 0x00C80064 gives x 100 and y 200.
            int x = GetLowerWord(lParam);
            int y = GetHigherWord(lParam); 

            Point mousePoint = new Point(x, y);

            // A release is swallowed only while a delay is running; otherwise it reaches the
            // control as usual.
            if (this.IsMouseUp(message) && this.DelayMouseInputLogic.IsRunning)
            {
                this.HandleMouseUp();
                return true;
            }

            // if we're supposed to process this message
            if (this.IsMouseDown(message))
            {
                Point screenPoint;
                object objectUnderMouse;
                Control ownerForm;
                if (!this.GetScreenPoint(handle, mousePoint, out screenPoint, out objectUnderMouse, out ownerForm))
                {
                    return false;
                }

                if (!this.IsDelayMouseInputEnabled(objectUnderMouse, ownerForm))
                {
                    return false;
                }

                var delayTimeI = this.GetDelayMouseInputPeriod(objectUnderMouse, ownerForm);
                // A per-control period greater than zero wins; otherwise the project-wide default
                // applies. For example, a control period of 0 with a default of 500 gives a 500 ms
                // delay.
                this.DelayMouseInputLogic.DelayTime = TimeSpan.FromMilliseconds(delayTimeI > 0 ? delayTimeI : this.delayInputDefaultPeriod);
                // With both periods at zero or below, the press is passed on immediately rather
                // than delayed.
                if (this.DelayMouseInputLogic.DelayTime.TotalMilliseconds <= 0)
                {
                    return false;
                }

                // The handle, message and target are stored before the timer starts, because
                // SendMouseDown reads them when the delay ends. A new press overwrites any earlier
                // stored one.
                this.clickedHandle = handle;

                // save down the message to be filtered
                this.filterMessage = new FilterMessage(handle, message, wParam, lParam);
                this.objectUnderMouseForDelayedMessage = objectUnderMouse;

                bool isDelayed = this.StartMouseDownTimer(objectUnderMouse, screenPoint);
                return isDelayed;
            }

            return false;
        }

        /// <summary>
        /// Gets the delay mouse input enabled.
        /// </summary>
        /// <param name="control">The observering control.</param>
        /// <param name="ownerForm">The owner form.</param>
        /// <returns>True when the control has enabled delayed mouse input.</returns>
        private bool IsDelayMouseInputEnabled(object control, Control ownerForm)
        {
            var form = ownerForm as IForm;
            if (form == null)
            {
                return false;
            }

            // Objects that are not components cannot carry extender settings, so they are never
            // delayed.
            var component = control as IComponent;
            if (component == null)
            {
                return false;
            }

            // Only the first DelayInputExtender on the form is used; a form without one never
            // delays input.
            var extender = form.Extenders.OfType<DelayInputExtender>().FirstOrDefault();
            if (extender == null)
            {
                return false;
            }

            return extender.GetDelayMouseInput(component);
        }

        /// <summary>
        /// Gets the delay mouse input period.
        /// </summary>
        /// <param name="control">The observering control.</param>
        /// <param name="ownerForm">The owner form.</param>
        /// <returns>Value of the mouse input delay period for the control. When there is no value existed, returns "0."</returns>
        private int GetDelayMouseInputPeriod(object control, Control ownerForm)
        {
            var form = ownerForm as IForm;
            if (form == null)
            {
                return 0;
            }

            var component = control as IComponent;
            if (component == null)
            {
                return 0;
            }

            var extender = form.Extenders.OfType<DelayInputExtender>().FirstOrDefault();
            if (extender == null)
            {
                return 0;
            }

            // Returns 0 when unset, which makes the caller fall back to the default period.
            return extender.GetDelayMouseInputPeriod(component);
        }

        #endregion

        #region IMessageFilter Members

        /// <summary>
        /// Filters mouse messages, delaying mouse downs on controls
        /// that have delayed mouse input enabled.
        /// </summary>
        /// <param name="m">The message to be filtered.</param>
        /// <returns>True if message is filtered out, else false.</returns>
        [DebuggerStepThrough]
        bool IMessageFilterCF.PreFilterMessage(ref MessageCF m)
        {
            return this.PreFilterMessage(m.HWnd, m.Msg, m.WParam, m.LParam);
        }
        #endregion
    }
}
