/*
 * Adapts a Form for scripts, turning the form's Load and BeforeClosing events into Load/Opened,
 * Closing and Closed events that are raised with this adapter as sender. Assigning AdaptedObject
 * moves those two subscriptions from the previous form to the new one. Private flags for the
 * loading and closed state make each event fire only when that state changes, and every raise is
 * suppressed while the form reports preloading. A cached-screen interface lets the host reset
 * those flags so a reused form can fire its open and close events again.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ScreenAdapter : ComponentCFAdapter, IScreenAdapter,
                                 ICachedScreenAdapter
    {
        /// <summary>
        /// Backs both Load and Opened, so a handler added through either one is raised by
        /// FireOpened.
        /// </summary>
        private EventHandler? m_OnLoad = null;
        private EventHandler m_OnClosed = null!;
        private CancelEventHandler m_OnClosing = null!;

        private Form m_Screen = null!;

        /// <summary>
        /// Change-detection flags: the property setters raise events only when these flip, while
        /// the cached-screen methods write the fields directly to reset them without raising
        /// anything.
        /// </summary>
        private bool m_IsLoading = false;
        private bool m_IsClosed = false;

        #region ScreenBase Properties

        public override object AdaptedObject
        {
            get => m_Screen;

            // A value that is not a Form becomes null, which detaches the old form and leaves no
            // form attached.
            set => InitAdaptedForm(value as Form);
        }

        public bool IsClosed
        {
            get => m_IsClosed;

            private set
            {
                // Closed fires only when the value actually changes; assigning the same value
                // twice raises nothing.
                if (value != m_IsClosed)
                {
                    m_IsClosed = value;
                    FireClosed();
                }
            }
        }

        #endregion

        #region ScreenBase Events

        public event EventHandler Load
        {
            add => m_OnLoad += value;

            remove => m_OnLoad -= value;
        }

        public event EventHandler Opened
        {
            add => m_OnLoad += value;

            remove => m_OnLoad -= value;
        }

        public event EventHandler Closed
        {
            add => m_OnClosed += value;

            remove => m_OnClosed -= value;
        }

        public event CancelEventHandler Closing
        {
            add => m_OnClosing += value;

            remove => m_OnClosing -= value;
        }
        #endregion

        #region ScreenBase Methods & Procedures
        private void InitAdaptedForm(Form? form)
        {
            // Unsubscribing first means a replaced form no longer drives this adapter's events.
            DeinitAdaptedForm();
            m_Screen = form;
            InitAdaptedForm();
        }

        private void DeinitAdaptedForm()
        {
            if (m_Screen != null)
            {
                m_Screen.Load -= ScreenAdapter_Load;
                m_Screen.BeforeClosing -= ScreenAdapter_BeforeClosing;
            }
        }

        private void InitAdaptedForm()
        {
            if (m_Screen != null)
            {
                m_Screen.Load += ScreenAdapter_Load;
                m_Screen.BeforeClosing += ScreenAdapter_BeforeClosing;
            }
        }

        private bool IsPreloading
        {
            get
            {
                // False for forms that do not implement IForm, so those forms never suppress
                // events.
                return m_Screen is IForm screen && screen.IsPreloading;
            }
        }

        private bool IsLoading
        {
            set
            {
                // Every caller in this class assigns true; code that clears the flag writes
                // m_IsLoading directly so that no Opened event is raised for it.
                if (value != m_IsLoading)
                {
                    m_IsLoading = value;
                    FireOpened();
                }
            }
        }

        private void ScreenAdapter_Load(object sender, EventArgs e)
        {
            IsLoading = true;
        }

        private void ScreenAdapter_BeforeClosing(object? sender, CancelEventArgs? e)
        {
            if (sender is Form screen)
            {
                // Closing is raised here only for popup or non-cacheable forms; for cacheable
                // screens it is raised through CloseCached when the host calls it.
                if (screen.PopupScreen || screen.IsCacheable == false)
                {
                    FireClosing(e);
                }
            }

            // A null args object compares as not false, so IsClosed stays unchanged; a Closing
            // handler that set Cancel also keeps the screen open.
            if (e?.Cancel == false)
            {
                IsClosed = true;
            }
        }

        protected void FireClosing(CancelEventArgs? e)
        {
            // While preloading, events are dropped rather than queued, so handlers never hear
            // about that phase.
            if (!IsPreloading && m_OnClosing != null)
            {
                m_OnClosing(this, e);
            }
        }

        protected void FireOpened()
        {
            if (!IsPreloading && m_OnLoad != null)
            {
                m_OnLoad(this, EventArgs.Empty);
            }
        }

        protected void FireClosed()
        {
            if (!IsPreloading && m_OnClosed != null)
            {
                m_OnClosed(this, EventArgs.Empty);
            }
        }
        #endregion

        #region ScreenBase dummy methods

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Show()
        {
            // Show and the other navigation methods forward to the adapted form and require
            // AdaptedObject to have been set to a Form first.
            m_Screen.Show();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Show(System.Drawing.Point position)
        {
            m_Screen.Show(position);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Show(int left, int top)
        {
            m_Screen.Show(left, top);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Close()
        {
            m_Screen.Close();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void BackScreen()
        {
            m_Screen.BackScreen();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ForwardScreen()
        {
            m_Screen.ForwardScreen();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void StartScreen()
        {
            m_Screen.StartScreen();
        }

        event System.Windows.Forms.KeyEventHandler IScreenAdapter.KeyUp
        {
            add => throw new Exception();

            remove => throw new Exception();
        }

        event EventHandler IScreenAdapter.Opened
        {
            add => Load += value;

            remove => Load -= value;
        }

        event System.EventHandler IScreenAdapter.Closed
        {
            add => Closed += value;

            remove => Closed -= value;
        }

        event CancelEventHandler IScreenAdapter.Closing
        {
            add => Closing += value;

            remove => Closing -= value;
        }

        /// <summary>
        /// The explicit interface members forward to the public ones, so both paths share the same
        /// handler fields and preloading checks.
        /// </summary>
        void IScreenAdapter.Show()
        {
            Show();
        }

        void IScreenAdapter.Show(System.Drawing.Point point)
        {
            Show(point);
        }

        void IScreenAdapter.Show(int left, int top)
        {
            Show(left, top);
        }

        void IScreenAdapter.Close()
        {
            Close();
        }

        object IScreenAdapter.AdaptedObject => AdaptedObject;

        void IScreenAdapter.BackScreen()
        {
            BackScreen();
        }

        void IScreenAdapter.ForwardScreen()
        {
            ForwardScreen();
        }

        void IScreenAdapter.StartScreen()
        {
            StartScreen();
        }

        void ICachedScreenAdapter.CloseCached(bool isCloseable)
        {
            // Cleared directly so that no Opened event fires now and the next OpenCached can raise
            // it again.
            m_IsLoading = false;

            if (m_IsClosed)
            {
                // Reset without raising Closed, so the IsClosed assignment below is a real change
                // and Closed fires once for this close.
                m_IsClosed = false;
            }

            // When the screen is not closeable, the state is only reset and neither Closing nor
            // Closed is raised.
            if (isCloseable)
            {
                CancelEventArgs e = new();
                FireClosing(e);

                // Example: a Closing handler that sets Cancel to true leaves IsClosed false, so
                // Closed is not raised.
                if (e.Cancel == false)
                {
                    IsClosed = true;
                }
            }
        }

        void ICachedScreenAdapter.OpenCached()
        {
            //This screen should be always re-openable.
            m_IsClosed = false;

            if (m_IsLoading)
            {
                m_IsLoading = false;
            }

            // Because the flag was forced to false just above, this assignment always counts as a
            // change and raises Opened unless the form is preloading.
            IsLoading = true;
        }
        #endregion
    }
}
