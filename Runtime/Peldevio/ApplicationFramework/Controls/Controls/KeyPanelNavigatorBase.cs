/*
 * Draws a blinking selection rectangle around one control of a Form and moves that selection in
 * response to terminal key panel events. Key events arrive through the message filter service,
 * registered under a per-instance GUID, and are routed to focus loss, focus restore, or the
 * virtual KeyPressed hook. Derived classes move the selection with the TerminalNavigationStrategy
 * through SelectNextObject, SelectPreviousObject and SelectObject. SelectedObject also records any
 * ThirdPartyHostCF that wraps the selection, so the rectangle can surround the host, and a 200 ms
 * timer toggles the rectangle that OnPaint draws. LazyInit sets everything up, Uninit tears it
 * down on deactivation or Dispose, and activation runs LazyInit again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Core.Api.Service;
using Core.Controls.Api.Lifecycle;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /*------------------------------------------------------------------*/
    /// <summary>
    /// The implementation of these methods/properties controls the appearance and
    /// function of the Keyboard -> Panel Navigation and Selection functionality
    /// </summary>
    public abstract class KeyPanelNavigatorBase : IKeyPanelNavigator, IHibernation, IDisposable
    {
        #region Constructor

        protected KeyPanelNavigatorBase(Form form, TerminalNavigationStrategy navigationStrategy, Control outsideScreenFocusableControl = null)
        {
            // Both properties are assigned before Initialize because Initialize goes on to
            // InitControls, which reads NavigationStrategy and OutsideScreenFocusableControl; a
            // null control here means the getter lazily creates a hidden TextBox on first use.
            this.NavigationStrategy = navigationStrategy;

            this.OutsideScreenFocusableControl = outsideScreenFocusableControl;
            // Init runs from this base constructor, so an override of Init executes before the
            // body of the derived class constructor has run.
            this.Initialize(form);
        }
        #endregion
        #region Fields
        /*------------------------------------------------------------------*/
        private const int invalidationTimeInterval = 200;

        /*------------------------------------------------------------------*/
        private const uint KeyEventKeyDown = 0;

        /*------------------------------------------------------------------*/
        private const uint KeyEventKeyUp = 2;

        /*------------------------------------------------------------------*/
        private Timer invalidationTimer;

        /*------------------------------------------------------------------*/
        private int ticksForBlinking = 0;

        /*------------------------------------------------------------------*/
        private INativeAPI nativeApi;

        /*------------------------------------------------------------------*/
        private Form Form;

        /*------------------------------------------------------------------*/
        private IComponent selectedObject;

        /*------------------------------------------------------------------*/
        private IComponent selectedHostedControl;

        /*------------------------------------------------------------------*/
        /// <summary>The TextBox object that can be focused when we are in Terminal Mode 
        /// and want to move focus to an object that is off screen.
        /// </summary>
        /// <value>an offScreenTextBox.</value>
        /*------------------------------------------------------------------*/
        private Control outsideScreenFocusableControl;

        /*------------------------------------------------------------------*/
        private bool disposed;

        /*------------------------------------------------------------------*/
        private Guid terminalKeyClickedHandlerGuid;

        /*------------------------------------------------------------------*/
        protected IComponent PreviousSelectedObject { get; set; }

        /*------------------------------------------------------------------*/
        private IKeyPanelConfigService keyPanelConfigService;

        /*------------------------------------------------------------------*/
        private bool inEditMode = false;

        /*------------------------------------------------------------------*/
        protected bool SelectionRectVisible { get; set; }

        /*------------------------------------------------------------------*/
        protected TerminalNavigationStrategy NavigationStrategy { get; }

        /*------------------------------------------------------------------*/
        private Color rectColor;

        /*------------------------------------------------------------------*/
        protected int CursorWidth { get; private set; }

        /*------------------------------------------------------------------*/
        private int SelectionLineWidthCorrection = 0;

        /*------------------------------------------------------------------*/
        protected Action<Rectangle> InvalidateRect { get; set; }

        #endregion

        #region Abstract Methods

        /*------------------------------------------------------------------*/
        private void Initialize(Form form)
        {
            // Form must be set first: LazyInit invalidates, hooks and may add controls through it.
            this.Form = form;
            // One GUID per instance is reused for every install and removal of the key handler, so
            // a deactivate/activate cycle removes and re-adds the same registration.
            this.terminalKeyClickedHandlerGuid = Guid.NewGuid();
            this.SelectionRectVisible = true;
            this.HasKeyboardInputFocus = true;
            // Derived classes may replace InvalidateRect; by default it invalidates the given
            // region of the Form.
            this.InvalidateRect = this.InvalidateRectPrivate;
            this.LazyInit();
            // Init is called only here, once, whereas LazyInit is repeated on every
            // IHibernation.OnActivated.
            this.Init(form);
        }

        /*------------------------------------------------------------------*/
        private INativeAPI NativeApi => this.nativeApi ?? (this.nativeApi = ServiceContainerCF.GetService<INativeAPI>());

        /*------------------------------------------------------------------*/
        protected virtual void Init(Form form)
        {
        }

        /*------------------------------------------------------------------*/
        protected virtual void Uninit()
        {
            // The key handler is removed first, so no panel event reaches a half torn-down
            // navigator. The timer and the GotFocus hooks are released after it. Uninit can run
            // twice (OnDeactivated and then Dispose), because the timer teardown returns early
            // once the timer is null.
            this.UninstallMessageFilter();
            this.UninitInvalidationTimer();
            this.UninitControls();
        }

        /*------------------------------------------------------------------*/
        private void LazyInit()
        {
            // Cursor colour and width are read again on each activation, so a configuration change
            // is picked up the next time the form is activated.
            this.InitRuntimeCursor();

            this.InitInvalidationTimer();

            this.InstallMessageFilter();

            this.InitControls();
        }

        /*------------------------------------------------------------------*/
        private void InitRuntimeCursor()
        {
            // Without the configuration service the colour keeps its default value and CursorWidth
            // stays 0, so the rectangle hugs the control's bounds plus one pixel.
            if (this.KeyPanelConfigService == null)
            {
                return;
            }

            this.rectColor = this.KeyPanelConfigService.RuntimeCursorColor;

            this.CursorWidth = this.KeyPanelConfigService.RuntimeCursorWidth;

            this.SelectionLineWidthCorrection = 0;

            // Example: width 4 gives a correction of 1, so DrawSelectionRect shortens width and
            // height by 5; width 3 gives 0 and shortens them by 3. In CE simulation mode the
            // correction stays 0.
            if (!PeldevioApplication.IsInCESimulationMode)
            {
                // if we are in an even width of cursor
                // we have to add a single pixel of correction,
                // when we draw the bottom and right parts of the rectangle
                this.SelectionLineWidthCorrection = this.CursorWidth % 2 == 0 ? 1 : 0;
            }
        }

        #endregion

        #region Virtual Methods

        /*------------------------------------------------------------------*/
        protected virtual void InitControls()
        {
            // Hooks GotFocus on the form's controls so that a focus change made by other means
            // also moves the selection.
            this.InitAllObjects();
        }

        /*------------------------------------------------------------------*/
        private void UninitControls()
        {
            this.UninstallMessageFilterOnAllObjects();
        }

        /// <summary>Gets the control that holds the keyboard input focus off screen.</summary>
        protected Control OutsideScreenFocusableControl
        {
            get
            {
                if (this.outsideScreenFocusableControl == null)
                {
                    // The TextBox is placed at -100,-100 so it can take focus without being
                    // visible, and it has TabStop off so tabbing does not land on it.
                    this.outsideScreenFocusableControl = new System.Windows.Forms.TextBox()
                    {
                        Left = -100,
                        Top = -100,
                        Enabled = true,
                        TabStop = false
                    };

                    // Once the control is added to the Form, it stays there for the Form's
                    // lifetime; nothing here removes it.
                    this.Form.Controls.Add(this.outsideScreenFocusableControl);
                }

                return this.outsideScreenFocusableControl;
            }
            private set => this.outsideScreenFocusableControl = value;
        }

        /*------------------------------------------------------------------*/
        private IKeyPanelConfigService KeyPanelConfigService => this.keyPanelConfigService ?? (this.keyPanelConfigService = ServiceContainerCF.GetService<IKeyPanelConfigService>());

        /*------------------------------------------------------------------*/
        private void InitInvalidationTimer()
        {
            // A Windows Forms Timer raises Tick on the UI thread, so the tick handler can touch
            // selection state and invalidate the Form directly.
            this.invalidationTimer = new Timer();
            this.invalidationTimer.Interval = invalidationTimeInterval;
            this.invalidationTimer.Tick += this.OnInvalidationTimerTick;
            this.invalidationTimer.Enabled = true;
        }

        /*------------------------------------------------------------------*/
        private void UninitInvalidationTimer()
        {
            if (this.invalidationTimer == null)
            {
                return;
            }

            this.invalidationTimer.Enabled = false;
            this.invalidationTimer.Tick -= this.OnInvalidationTimerTick;
            this.invalidationTimer.Dispose();
            this.invalidationTimer = null;
        }

        /*------------------------------------------------------------------*/
        protected virtual void OnInvalidationTimerTick(object sender, EventArgs e)
        {
            // The rectangle changes state only on every third tick. Ticks 1 and 2 return early,
            // and tick 3 resets the counter and toggles, so the cursor blinks with 600 ms on and
            // 600 ms off.
            this.ticksForBlinking++;

            if (this.ticksForBlinking <= 2)
            {
                return;
            }

            this.ticksForBlinking = 0;

            var blink = this.SelectionRectVisible;
            // In edit mode the rectangle is forced visible and stops blinking. Otherwise
            // visibility flips.
            this.SelectionRectVisible = this.InEditMode ? true : !this.SelectionRectVisible;

            // The Form is repainted only when visibility actually changed, so a steady cursor in
            // edit mode causes no repaint every 600 ms.
            if (this.SelectionRectVisible != blink)
            {
                this.InvalidateRect(this.SelectedObjectRect);
            }
        }

        /*------------------------------------------------------------------*/
        private void InvalidateRectPrivate(Rectangle rect)
        {
            this.Form.Invalidate(rect);
        }

        /*------------------------------------------------------------------*/
        private void InstallMessageFilter()
        {
            // When the service cannot be obtained, nothing is registered and the navigator never
            // receives panel keys.
            var messageFilter = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();
            if (messageFilter != null)
            {
                messageFilter.AddTerminalKeyClickedToActiveFormEventHandler(this.KeyPanelNavigatorBase_KeyClicked, this.terminalKeyClickedHandlerGuid);
            }
        }

        /*------------------------------------------------------------------*/
        private void UninstallMessageFilter()
        {
            var messageFilter = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();
            if (messageFilter != null)
            {
                messageFilter.RemoveTerminalKeyClickedToActiveFormEventHandler(this.terminalKeyClickedHandlerGuid);
            }
        }

        /*------------------------------------------------------------------*/
        /// <param name="e">Gives details about the event that has just happened on the iLine KeyPanel</param>
        private void KeyPanelNavigatorBase_KeyClicked(object sender, TerminalKeyEventArgs e)
        {
            // After Dispose the event is reported as unhandled, so it continues to other handlers.
            if (!this.disposed)
            {
                e.Handled = this.HandleTerminalKeyEventArgs(e);
            }
            else
            {
                e.Handled = false;
            }
        }

        /*------------------------------------------------------------------*/
        /// <param name="e">Gives details about the event that has just happened on the iLine KeyPanel</param>
        private bool HandleTerminalKeyEventArgs(TerminalKeyEventArgs e)
        {
            bool handled = false;
            // Only a Key command can report the event as handled. KillFocus and SetFocus update
            // the navigator's state but always return false.
            switch (e.Command)
            {
                case TerminalKeyEventArgs.KeyCommand.Key:
                    handled = this.KeyPressed(e);
                    break;
                case TerminalKeyEventArgs.KeyCommand.KillFocus:
                    this.KillKeyboardInputFocus();
                    break;
                case TerminalKeyEventArgs.KeyCommand.SetFocus:
                    this.InitKeyboardInputFocusExtracted();
                    break;
            }

            return handled;
        }

        /// <summary>
        /// Gets and sets HasKeyboardInputFocus</summary>
        protected bool HasKeyboardInputFocus { get; set; }

        /*------------------------------------------------------------------*/
        protected virtual void KillKeyboardInputFocus()
        {
            // The old rectangle is invalidated before SelectedObject is cleared, because
            // SelectedObjectRect is computed from the selection and would be empty afterwards.
            this.SelectionRectVisible = false;
            this.InvalidateRect(this.SelectedObjectRect);
            // Remembers the selection so that a later SetFocus command restores it.
            this.PreviousSelectedObject = this.SelectedObject;
            this.SelectedObject = null;
            this.HasKeyboardInputFocus = false;
        }

        /*------------------------------------------------------------------*/
        private void InitKeyboardInputFocusExtracted()
        {
            // Restores the selection saved at the last focus loss. If there is none, it falls back
            // to the virtual SelectFirstObjectOnScreen, which does nothing in this base class.
            if (this.PreviousSelectedObject != null)
            {
                this.SelectedObject = this.PreviousSelectedObject;
            }
            else
            {
                this.SelectFirstObjectOnScreen();
            }

            // Resetting the blink counter shows the restored cursor at once and keeps it visible
            // for a full 600 ms.
            this.InitSelectionRect();
            this.InvalidateRect(this.SelectedObjectRect);
            // Regaining panel focus always starts outside edit mode, both in this navigator and in
            // every edit control of the strategy.
            this.InEditMode = false;
            this.DisableEditModeOnControls();
            this.HasKeyboardInputFocus = true;
        }

        /*------------------------------------------------------------------*/
        protected void DisableEditModeOnControls()
        {
            // Controls that are not IKeyPanelEditControl become null through the cast and are
            // skipped, as are edit controls already out of edit mode.
            foreach (var editControl in NavigationStrategy.Controls.Select(c => c as IKeyPanelEditControl))
            {
                if (editControl == null || editControl.InEditMode == false)
                {
                    continue;
                }

                editControl.InEditMode = false;
            }

            // so that the focus is set outside any control
            OutsideScreenFocusableControl.Focus();
        }

        /*------------------------------------------------------------------*/
        /// <param name="e">Gives details about the event that has just happened on the iLine KeyPanel</param>
        protected virtual bool KeyPressed(TerminalKeyEventArgs e)
        {
            // The base class handles no keys; derived classes override this to move the selection
            // or enter edit mode, and return true when they consume the key.
            return false;
        }

        /*------------------------------------------------------------------*/
        protected bool FireMouseEventsOnBaseObject()
        {
            // Only BaseObject selections can receive a simulated click; any other selection,
            // including null, returns false without side effects.
            if (this.SelectedObject is BaseObject selectedBaseObject == false)
            {
                return false;
            }
            // Simulates a single left click at 0,0 by raising down, up and click in that order.
            selectedBaseObject.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            selectedBaseObject.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            selectedBaseObject.OnClick(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));

            return true;
        }

        /*------------------------------------------------------------------*/
        /// <param name="e">Gives details about the event that has just happened on the iLine KeyPanel</param>
        protected void SendKeyEvent(TerminalKeyEventArgs e)
        {
            // Sends the press and then the release of the key, using flag 0 and then flag 2. The
            // cast to byte keeps only the low eight bits of the Keys value, which drops any
            // modifier bits.
            this.NativeApi.keybd_event((byte)e.KeyCode, 0, KeyEventKeyDown, 0);
            this.NativeApi.keybd_event((byte)e.KeyCode, 0, KeyEventKeyUp, 0);
        }

        /*------------------------------------------------------------------*/
        private void InitAllObjects()
        {
            // Hooks only the form's top-level controls and their direct children; deeper
            // descendants, and controls added later, are not hooked until the next LazyInit.
            foreach (Control ctrl in this.Form.Controls)
            {
                // The off-screen control is skipped so that moving focus to it does not make it
                // the selection.
                if (ctrl == this.OutsideScreenFocusableControl)
                {
                    continue;
                }

                // Each LazyInit subscribes again, and Uninit unsubscribes the same set, so init
                // and uninit must stay paired to avoid duplicate handlers.
                ctrl.GotFocus += this.OnObjectGotFocus;

                if (ctrl.Controls == null)
                {
                    continue;
                }

                if (ctrl.Controls.Count != 0)
                {
                    foreach (Control control in ctrl.Controls)
                    {
                        control.GotFocus += this.OnObjectGotFocus;
                    }
                }
            }
        }

        /*------------------------------------------------------------------*/
        private void UninstallMessageFilterOnAllObjects()
        {
            // Walks the same two levels as InitAllObjects. Removing a handler that was never
            // added, as for the off-screen control, has no effect on the event.
            foreach (Control ctrl in this.Form.Controls)
            {
                ctrl.GotFocus -= this.OnObjectGotFocus;

                if (ctrl.Controls == null || ctrl.Controls.Count == 0)
                {
                    continue;
                }

                foreach (Control control in ctrl.Controls)
                {
                    control.GotFocus -= this.OnObjectGotFocus;
                }
            }
        }

        /*------------------------------------------------------------------*/
        protected virtual void OnObjectGotFocus(object sender, EventArgs e)
        {
            var control = sender as Control;
            if (control == null)
            {
                return;
            }

            // Refocusing the current selection is ignored, which avoids two needless invalidations
            // and a reset of the blink counter.
            if (control == this.SelectedObject)
            {
                return;
            }

            this.SelectObject(control);
        }

        /*------------------------------------------------------------------*/
        protected void SelectPreviousObject()
        {
            if (this.NavigationStrategy == null)
            {
                return;
            }

            // Previous means left first. If the strategy finds no control to the left, or
            // SelectObject refuses it, the search falls back to the control above.
            var control = this.NavigationStrategy.GetNextControl(this.SelectedObject, Keys.Left);

            if (control != null)
            {
                if (this.SelectObject(control))
                {
                    return;
                }
            }

            // The base SelectObject always returns true, so this fallback runs only when no left
            // neighbour exists or an override rejects it.
            control = this.NavigationStrategy.GetNextControl(this.SelectedObject, Keys.Up);

            if (control != null)
            {
                this.SelectObject(control);
            }
        }

        /// <summary>
        /// Selects the next object.
        /// </summary>
        protected void SelectNextObject()
        {
            if (this.NavigationStrategy == null)
            {
                return;
            }

            // Mirrors SelectPreviousObject by trying right first and then down.
            var control = this.NavigationStrategy.GetNextControl(this.SelectedObject, Keys.Right);

            if (control != null)
            {
                if (this.SelectObject(control))
                {
                    return;
                }
            }

            control = this.NavigationStrategy.GetNextControl(this.SelectedObject, Keys.Down);

            if (control != null)
            {
                this.SelectObject(control);
            }
        }

        /// <summary>
        /// Selects an object.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns>true if sucessful, false otherwise</returns>
        protected virtual bool SelectObject(IComponent control)
        {
            // Invalidates the old rectangle before the selection changes, and the new rectangle
            // after it, so the old cursor is erased and the new one is drawn in the same repaint.
            this.InvalidateRect(this.SelectedObjectRect);
            this.SelectedObject = control;
            // Resets blinking so the newly selected control shows its cursor immediately.
            this.InitSelectionRect();
            this.InvalidateRect(this.SelectedObjectRect);
            return true;
        }
        #endregion

        #region Private Methods


        /// <summary>
        /// The IKeyPanelEditControl that is currently selected
        /// </summary>
        /// <remarks>null when SelectedObject is not editable</remarks>
        protected IKeyPanelEditControl SelectedEditControl
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return SelectedObject as IKeyPanelEditControl; }
        }

        /// <summary>
        /// True if and only if SelectedEditControl is not null and is not ReadOnly
        /// </summary>
        protected bool SelectedEditControlIsEditable()
        {
            // Null when the selection is not an IKeyPanelEditControl, so non-editable selections
            // simply yield false here.
            return this.SelectedEditControl != null
                   && this.SelectedEditControl.IsEditable;
        }

        /*------------------------------------------------------------------*/
        protected void SetEditModeOnSelectedObject(bool inEditMode)
        {
            // The navigator's own edit flag is set even when the selection is not an edit control;
            // the selected control is then updated and selected only if it is one.
            this.InEditMode = inEditMode;

            if (this.SelectedEditControl == null)
            {
                return;
            }

            this.SelectedEditControl.InEditMode = inEditMode;

            this.SelectedEditControl.Select();
        }
        #endregion
        #region Public Methods

        /*------------------------------------------------------------------*/
        protected virtual void SelectFirstObjectOnScreen()
        {
        }

        /*------------------------------------------------------------------*/
        private void SelectNewObject(IComponent control)
        {
            // Clicking the current selection does nothing, including not re-entering edit mode.
            if (control == this.SelectedObject)
            {
                return;
            }

            //validate control
            if (this.NavigationStrategy != null && !this.NavigationStrategy.IsSelectable(control))
            {
                return;
            }

            this.SelectObject(control);

            // A clicked control that is editable is put straight into edit mode, unlike keyboard
            // navigation, which only moves the cursor.
            if (!SelectedEditControlIsEditable())
            {
                return;
            }

            this.SetEditModeOnSelectedObject(true);
        }

        /*------------------------------------------------------------------*/
        private void ClearSelectedObject()
        {
            // Unlike KillKeyboardInputFocus, this neither saves the selection nor invalidates the
            // old rectangle, so the old cursor stays on screen until the next repaint of that
            // area.
            this.SelectedObject = null;
        }

        /*------------------------------------------------------------------*/
        protected virtual void DrawSelectionRect(Graphics graphics)
        {
            if (!this.SelectionRectVisible)
            {
                return;
            }

            if (this.SelectedObject == null)
            {
                return;
            }

            // The pen is centred on the rectangle's edge, so the origin moves in by half the width
            // and the size shrinks by the full width plus the correction. Example:
            // SelectedObjectRect 7,7,56,26 with CursorWidth 2 draws at 8,8 with size 53 by 23.
            graphics.DrawRectangle(
                new Pen(this.rectColor, this.CursorWidth),
                this.SelectedObjectRect.Left + (this.CursorWidth / 2),
                this.SelectedObjectRect.Top + (this.CursorWidth / 2),
                this.SelectedObjectRect.Width - this.CursorWidth - this.SelectionLineWidthCorrection,
                this.SelectedObjectRect.Height - this.CursorWidth - this.SelectionLineWidthCorrection);
        }

        /*------------------------------------------------------------------*/
        /// <param name="onlyOnNumericKey"></param>
        protected void SetEditModeOnKeyDown(TerminalKeyEventArgs e, bool onlyOnNumericKey)
        {
            // With onlyOnNumericKey set, any key that is not a digit, minus sign or period does
            // nothing.
            if (onlyOnNumericKey && !this.IsNumericKey(e))
            {
                return;
            }

            if (!this.SelectedEditControlIsEditable())
            {
                // On a selection that cannot be edited, the key acts as a click instead.
                this.FireMouseEventsOnBaseObject();
                return;
            }

            // Captures the state before the switch, so the key is replayed only on the transition
            // into edit mode. A key pressed while already editing is not sent a second time.
            var inEditMode = this.InEditMode;
            this.SetEditModeOnSelectedObject(true);

            if (!inEditMode && this.InEditMode)
            {
                // Replays the key through the native input path so that the control just put into
                // edit mode receives the keystroke that started editing.
                this.SendKeyEvent(e);
            }
        }

        /*------------------------------------------------------------------*/
        protected bool InEditMode
        {
            get
            {
                return this.inEditMode;
            }
            set
            {
                this.inEditMode = value;

                // Entering edit mode forces the cursor visible and repaints it. Leaving edit mode
                // does not hide it; the blink timer takes over again from its next toggle.
                if (this.inEditMode)
                {
                    this.SelectionRectVisible = true;

                    this.InvalidateRect(this.SelectedObjectRect);
                }
            }
        }

        /*------------------------------------------------------------------*/
        protected bool IsNumericKey(TerminalKeyEventArgs e)
        {
            var key = e.KeyCode;

            switch (key)
            {
                // Digits, minus and decimal point from both the numeric keypad and the main
                // keyboard row count as numeric.
                case Keys.NumPad0:
                case Keys.NumPad1:
                case Keys.NumPad2:
                case Keys.NumPad3:
                case Keys.NumPad4:
                case Keys.NumPad5:
                case Keys.NumPad6:
                case Keys.NumPad7:
                case Keys.NumPad8:
                case Keys.NumPad9:
                case Keys.Subtract:
                case Keys.Decimal:
                case Keys.D0:
                case Keys.D1:
                case Keys.D2:
                case Keys.D3:
                case Keys.D4:
                case Keys.D5:
                case Keys.D6:
                case Keys.D7:
                case Keys.D8:
                case Keys.D9:
                case Keys.OemMinus:
                case Keys.OemPeriod:
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        #region Properties

        /*------------------------------------------------------------------*/
        protected IComponent SelectedObject
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.selectedObject; }
            set
            {
                // The field is written before findHostedControl runs, because the lookup compares
                // against SelectedObject. Every assignment, including null, recomputes the host.
                this.selectedObject = value;
                this.selectedHostedControl = this.findHostedControl();
            }
        }

        /*------------------------------------------------------------------*/
        private IComponent findHostedControl()
        {
            // Searches only the form's direct children for a ThirdPartyHostCF whose HostedControl
            // is the current selection.
            return this.Form.Controls
                .OfType<ThirdPartyHostCF>()
                .FirstOrDefault(c => c.HostedControl == this.SelectedObject);
        }

        protected virtual Rectangle SelectedObjectRect
        {
            get
            {
                var rect = Rectangle.Empty;
                // When the selection sits inside a host, the rectangle surrounds the host rather
                // than the inner control.
                var objectToDrawRectAroundOf = this.selectedHostedControl ?? this.SelectedObject;
                if (objectToDrawRectAroundOf == null)
                {
                    return rect;
                }

                var hostedControlBaseObject = objectToDrawRectAroundOf as BaseObject;
                if (hostedControlBaseObject != null)
                {
                    rect = hostedControlBaseObject.Rectangle;
                    // Inflating by width plus one on every side leaves a one-pixel gap between the
                    // control and the cursor. Example: bounds 10,10,50,20 with CursorWidth 2
                    // become 7,7,56,26.
                    rect.Inflate(this.CursorWidth + 1, this.CursorWidth + 1);
                    return rect;
                }

                var hostedControl = objectToDrawRectAroundOf as Control;
                if (hostedControl != null)
                {
                    // A selection that is neither a BaseObject nor a Control yields
                    // Rectangle.Empty, so nothing visible is drawn or invalidated.
                    rect = hostedControl.Bounds;
                    rect.Inflate(this.CursorWidth + 1, this.CursorWidth + 1);
                }

                return rect;
            }
        }

        /*------------------------------------------------------------------*/
        private void InitSelectionRect()
        {
            // Zeroing the counter delays the next toggle by a full three ticks.
            this.ticksForBlinking = 0;
            this.SelectionRectVisible = true;
        }
        #endregion


        #region IKeyPanelNavigator Members

        /*------------------------------------------------------------------*/
        void IKeyPanelNavigator.OnPaint(PaintEventArgs e)
        {
            // Each IKeyPanelNavigator entry point returns without action after Dispose, because
            // the timer, handlers and hooks have already been released.
            if (this.disposed)
            {
                return;
            }

            this.DrawSelectionRect(e.Graphics);
        }

        /*------------------------------------------------------------------*/
        void IKeyPanelNavigator.OnMouseClick(IComponent control)
        {
            if (this.disposed)
            {
                return;
            }

            // A mouse click goes through SelectNewObject, which validates the control and may
            // enter edit mode.
            this.SelectNewObject(control);
        }

        /*------------------------------------------------------------------*/
        void IKeyPanelNavigator.SelectFirstObjectOnScreen()
        {
            if (this.disposed)
            {
                return;
            }

            this.SelectFirstObjectOnScreen();
        }

        /*------------------------------------------------------------------*/
        void IKeyPanelNavigator.ClearSelectedObject()
        {
            if (this.disposed)
            {
                return;
            }

            this.ClearSelectedObject();
        }
        #endregion

        #region Hibernation Members

        /*------------------------------------------------------------------*/
        void IDisposable.Dispose()
        {
            // Marks the instance disposed after Uninit, so from then on key events report
            // unhandled and every interface call returns early.
            this.Uninit();
            this.disposed = true;
        }

        /*------------------------------------------------------------------*/
        void IHibernation.OnDeactivated()
        {
            // Deactivation releases the timer, key handler and focus hooks without marking the
            // instance disposed, so OnActivated can bring it back.
            this.Uninit();
        }

        /*------------------------------------------------------------------*/
        void IHibernation.OnActivated()
        {
            // Re-runs the setup that Uninit undid. Init(form) is not called again.
            this.LazyInit();
        }

        #endregion

    }
}
