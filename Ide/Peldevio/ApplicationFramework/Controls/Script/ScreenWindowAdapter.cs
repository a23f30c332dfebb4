using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Keys = System.Windows.Forms.Keys;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using KeyEventHandler = System.Windows.Forms.KeyEventHandler;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Provides access to a Screen object.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This value will be reduced as code gets refactored.")]
    public class ScreenWindowAdapter : ComponentCFAdapter, IScreenAdapter, ICachedScreenAdapter
    {
        #region Fields


        /// <summary>
        /// Null until AdaptedObject is set. Show, Close, the navigation methods and adding a KeyUp
        /// handler dereference it and throw NullReferenceException if no screen has been assigned.
        /// </summary>
        private IScreenWindow screenWindow;

        /// <summary>
        /// An event that occurs when a key is released on the Screen.
        /// </summary>
        private KeyEventHandler keyUpEvent;

        /// <summary>
        /// These lists are not attached to the screen window. They are raised from the
        /// Canvas.Loaded, Closed and BeforeClosing handlers, and also by the ICachedScreenAdapter
        /// methods.
        /// </summary>
        private EventHandler OpenedEvent;
        private EventHandler ClosedEvent;
        private CancelEventHandler ClosingEvent;

        #endregion Fields

        #region Public Events

        /// <summary>
        /// An event that occurs when a key is released on the Screen.
        /// </summary>
        public event KeyEventHandler KeyUp
        {
            add
            {
                // The window is subscribed only when the first script handler arrives. This keeps
                // one FireKeyUpEvent hook on the window however many handlers scripts add.
                if (keyUpEvent == null)
                {
                    // The handler is attached to whichever window is current at that moment.
                    // InitAdaptedObject does not move it, so after the screen is replaced, key
                    // presses still come from the window that was set when the first handler was
                    // added.
                    screenWindow.KeyUp += FireKeyUpEvent;
                }

                keyUpEvent += value;
            }
            remove
            {
                keyUpEvent -= value;

                // The window is unhooked only once the last handler is gone. Removing a handler
                // that was never added leaves the list unchanged, so the hook stays.
                if (keyUpEvent == null)
                {
                    screenWindow.KeyUp -= FireKeyUpEvent;
                }
            }
        }

        /// <summary>
        /// An event that occurs after the Screen has been opened.
        /// </summary>
        public event EventHandler Opened
        {
            add
            {
                OpenedEvent += value;
            }

            remove
            {
                OpenedEvent -= value;
            }
        }

        /// <summary>
        /// An event that occurs after the Screen has been closed.
        /// </summary>
        public event EventHandler Closed
        {
            add
            {
                ClosedEvent += value;
            }
            remove
            {
                ClosedEvent -= value;
            }
        }

        /// <summary>
        /// An event that occurs before the Screen has been closed.
        /// </summary>
        public event CancelEventHandler Closing
        {
            add
            {
                ClosingEvent += value;
            }
            remove
            {
                ClosingEvent -= value;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the name of the adapted object
        /// </summary>
        public override string Name
        {
            get
            {
                return ((IScreen)screenWindow).Name;
            }
        }

        /// <summary>
        /// Gets or set the True Component object being adapted by this adapter.
        /// </summary>
        [
           DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public override object AdaptedObject
        {
            get
            {
                return screenWindow;
            }
            set
            {
                InitAdaptedObject(value as IScreenWindow);
            }
        }

        #endregion Public Properties

        #region Private Properties

        private bool IsLoaded
        {
            set
            {
                // The Opened event is raised only on a change from false to true. A repeated
                // Canvas.Loaded while the field is already true raises nothing.
                if (value == IsLoadedField)
                {
                    return;
                }

                IsLoadedField = value;
                FireWindowLoaded();
            }
        }

        private bool IsUnLoaded
        {
            set
            {
                // The Closed event is raised only once per transition. OpenCached and Canvas.Loaded
                // reset the field, so Closed is raised again only after the screen has reopened.
                if (value == IsUnLoadedField)
                {
                    return;
                }

                IsUnLoadedField = value;
                FireWindowUnloaded();
            }
        }

        #endregion Private Properties


        #region Private Methods

        private void InitAdaptedObject(IScreenWindow value)
        {
            // All unhooking and hooking runs on the application thread. When called from another
            // thread, the call is marshalled with the same value and this invocation returns.
            if (PeldevioApplication.InvokeRequired)
            {
                // Make this method thread safe. When called from the designers, it is not.
                PeldevioApplication.InvokeSynchronized(new Action<IScreenWindow>(InitAdaptedObject), new object[] { value });
                return;
            }

            // The order matters. The old window's handlers must be removed before the field is
            // overwritten, or they stay attached to it and keep raising events on this adapter.
            RemoveEventListeners();
            screenWindow = value;
            AddEventListeners();

            return;
        }

        private void RemoveEventListeners()
        {
            // In design mode no window events are wired, so Opened, Closed and Closing are never
            // raised from the window.
            if (PeldevioDesignerProperties.IsInDesignMode || (screenWindow == null))
            {
                return;
            }

            if (this.screenWindow.Canvas != null)
            {
                // Only a Canvas present at this moment is handled. If the window gets a Canvas
                // later, Opened is not raised through Canvas.Loaded.
                this.screenWindow.Canvas.Loaded -= OnCanvasLoaded;
            }

            this.screenWindow.Closed -= this.OnScreenWindowClosed;
            this.screenWindow.BeforeClosing -= this.OnScreenWindowBeforeClosing;

            return;
        }

        private void AddEventListeners()
        {
            if (PeldevioDesignerProperties.IsInDesignMode || (screenWindow == null))
            {
                return;
            }

            if (this.screenWindow.Canvas != null)
            {
                this.screenWindow.Canvas.Loaded += OnCanvasLoaded;
            }

            this.screenWindow.Closed += this.OnScreenWindowClosed;
            this.screenWindow.BeforeClosing += this.OnScreenWindowBeforeClosing;

            return;
        }

        private void OnCanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            IsUnLoadedField = false;
            IsLoaded = true;
        }

        private void OnScreenWindowClosed(object sender, EventArgs e)
        {
            IsLoadedField = false;
            IsUnLoaded = true;
        }

        private void OnScreenWindowBeforeClosing(object sender, CancelEventArgs e)
        {
            // Script handlers receive the window's own CancelEventArgs, so setting Cancel in a
            // Closing handler affects the real close.
            FireWindowClosing(e);
        }

        #endregion Private Methods

        #region Protected Methods

        /// <summary>
        /// Raises the event that occurs after the Screen has been opened.
        /// </summary>
        protected void FireWindowLoaded()
        {
            if (this.OpenedEvent != null)
            {
                this.OpenedEvent(this, System.EventArgs.Empty);
            }
        }

        ///<summary>
        /// Raises the event that occurs after the Screen has been closed.
        /// </summary>
        protected void FireWindowUnloaded()
        {
            if (this.ClosedEvent != null)
            {
                this.ClosedEvent(this, System.EventArgs.Empty);
            }
        }

        ///<summary>
        /// Raises the event that occurs before the Screen is closed.
        /// </summary>
        protected void FireWindowClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (this.ClosingEvent != null)
            {
                this.ClosingEvent(this, e);
            }
        }


        #endregion


        #region Private Event Handlers
        /// <summary>
        /// This bridges the WPF key event to the Windows Forms KeyEventHandler that scripts
        /// subscribe to.
        /// </summary>
        private void FireKeyUpEvent(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (keyUpEvent == null)
            {
                return;
            }

            // A WPF key name with no Windows Forms Keys member of the same name makes Enum.Parse
            // throw. The exception is swallowed and handlers receive Keys.None instead.
            Keys keyValue = Keys.None;
            try
            {
                // Translate the key value into the WindowsForm type KeyEventArgs. 
                keyValue = (Keys)System.Enum.Parse(typeof(Keys), e.Key.ToString());
            }
            catch
            {
            }

            keyUpEvent(this, new KeyEventArgs(keyValue));
        }


        #endregion

        #region IScreenAdapter members


        /// <summary>
        /// Shows the screen.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Show()
        {
            ((IScreen)this.screenWindow).Show();
        }


        /// <summary>
        /// Shows the screen at a given position.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void Show(System.Drawing.Point position)
        {
            ((IScreen)this.screenWindow).Show(position);
        }


        /// <summary>
        /// Shows the screen at a given position
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void Show(int left, int top)
        {
            ((IScreen)this.screenWindow).Show(left, top);
        }

        /// <summary>
        /// Closes the screen.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Close()
        {
            // This goes through NavigatedClose on the window rather than IScreen, unlike Show and
            // the navigation methods.
            this.screenWindow.NavigatedClose();
        }


        /// <summary>
        /// Opens the previous screen that the user opened.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void BackScreen()
        {
            ((IScreen)this.screenWindow).BackScreen();
        }

        /// <summary>
        /// Opens the next screen to the screen the user currently navigated to.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ForwardScreen()
        {
            ((IScreen)this.screenWindow).ForwardScreen();
        }

        /// <summary>
        /// Loads the start screen closing all other screens.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void StartScreen()
        {
            ((IScreen)this.screenWindow).StartScreen();
        }


        /// <summary>
        /// The explicit interface members forward to the public members, so handlers added through
        /// either route land in the same lists.
        /// </summary>
        event EventHandler IScreenAdapter.Opened
        {
            [DebuggerStepThrough]
            add
            {
                Opened += value;
            }
            [DebuggerStepThrough]
            remove
            {
                Opened -= value;
            }
        }

        event EventHandler IScreenAdapter.Closed
        {
            [DebuggerStepThrough]
            add
            {
                Closed += value;
            }
            [DebuggerStepThrough]
            remove
            {
                Closed -= value;
            }
        }

        event System.ComponentModel.CancelEventHandler IScreenAdapter.Closing
        {
            [DebuggerStepThrough]
            add
            {
                Closing += value;
            }
            [DebuggerStepThrough]
            remove
            {
                Closing -= value;
            }
        }

        [DebuggerStepThrough]
        void IScreenAdapter.Show()
        {
            Show();
        }

        [DebuggerStepThrough]
        void IScreenAdapter.Show(System.Drawing.Point position)
        {
            Show(position);
        }

        [DebuggerStepThrough]
        void IScreenAdapter.Show(int left, int top)
        {
            Show(left, top);
        }

        [DebuggerStepThrough]
        void IScreenAdapter.Close()
        {
            Close();
        }

        [DebuggerStepThrough]
        void IScreenAdapter.BackScreen()
        {
            BackScreen();
        }

        [DebuggerStepThrough]
        void IScreenAdapter.ForwardScreen()
        {
            ForwardScreen();
        }

        [DebuggerStepThrough]
        void IScreenAdapter.StartScreen()
        {
            StartScreen();
        }

        object IScreenAdapter.AdaptedObject
        {
            [DebuggerStepThrough]
            get { return AdaptedObject; }
        }

        #endregion

        #region ICachedScreenAdapter Members

        /// <summary>
        /// Closing is raised only for a permanent close, and only then can a handler veto it. A
        /// non-permanent close always marks the screen unloaded and raises Closed.
        /// </summary>
        void ICachedScreenAdapter.CloseCached(bool closePermanently)
        {
            var args = new CancelEventArgs();

            if (closePermanently)
            {
                FireWindowClosing(args);
            }

            if (args.Cancel)
            {
                return;
            }

            // The fields are written directly, bypassing the setters, so Closed is raised here
            // even if it was already raised. It is also raised exactly once by the call below.
            IsLoadedField = false;
            IsUnLoadedField = true;

            FireWindowUnloaded();
        }

        void ICachedScreenAdapter.OpenCached()
        {
            // This mirrors CloseCached. Resetting IsUnLoadedField lets a later real window close
            // raise Closed again, and Opened is raised even if the screen was already marked
            // loaded.
            IsUnLoadedField = false;
            IsLoadedField = true;

            FireWindowLoaded();
        }

        #endregion

        #region Fields

        private bool IsLoadedField = false;
        private bool IsUnLoadedField = false;

        #endregion Fields
    }
}
