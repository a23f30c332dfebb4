/*
 * Abstract base for window holders that implements IWindow explicitly, each interface member
 * forwarding to a protected virtual counterpart, so subclasses customise behaviour by overriding
 * those members while callers go through IWindow. The defaults are inert: Show, Hide, Close and
 * Unload do nothing, IsCreated and IsActiveWindow are false, Visible and Enabled are true, and
 * setting Enabled is ignored. Events are stored in private backing events and raised by the Fire
 * methods, which raise nothing while the application is shutting down. Disposing through
 * IDisposable calls Dispose(true).
 */
using System;
using System.Diagnostics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Microsoft.Win32;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    public abstract class WindowHolder : IWindow, IDisposable
    {
        #region Member variables

        /// <summary>
        /// Backing storage for the virtual events; the Fire methods invoke these fields directly,
        /// so handlers that an override of add/remove keeps elsewhere are not raised by them.
        /// </summary>
        event EventHandler m_Opened;
        event EventHandler m_Closed;
        event EventHandler m_Activated;
        event EventHandler m_Deactivated;

        /// <summary>
        /// Null until Title is set.
        /// </summary>
        string m_Title;

        #endregion

        #region Overridable IWindow implementation

        /// <summary>
        /// Brings the window to the front.
        /// </summary>
        protected virtual void Show()
        {

        }

        /// <summary>
        /// Hides the window.
        /// </summary>
        protected virtual void Hide()
        {
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        protected virtual void Close()
        {
        }

        /// <summary>
        /// Removes the window from memory if the window is closed.
        /// <note>Nothing will occur if IsCreated is False or the windows is open.</note>
        /// </summary>
        protected virtual void Unload()
        {
        }

        #endregion

        #region Overridable IDisposable Members

        /// <summary>
        /// Suppresses finalization whatever the value of disposing; an override that does not call
        /// the base skips that call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Overridable IWindow properties

        /// <summary>
        /// Gets the window's title.
        /// </summary>
        /// <returns>Returns the window's title.</returns>
        protected virtual String Title
        {
            get{ return m_Title; }
            set{ m_Title = value; }
        }

        protected virtual Boolean IsActiveWindow
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the framework window is created.
        /// </summary>
        protected virtual Boolean IsCreated
        {
            get { return false; }
        }

        /// <summary>
        /// Defaults to true, which the ribbon and toolbar holders return when they have no control.
        /// </summary>
        protected virtual Boolean Visible
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the window is enabled for mouse and keyboard input.
        /// </summary>
        protected virtual Boolean Enabled
        {
            get { return true; }
            // Ignores the value, so Enabled keeps reading true unless both accessors are
            // overridden.
            set { }
        }

        #endregion

        #region Overridable IWindow events

        /// <summary>
        /// Subscriptions made through IWindow route here, so an override of these accessors also
        /// sees handlers added via the interface.
        /// </summary>
        protected virtual event EventHandler Activated
        {
            add { m_Activated += value; }
            remove { m_Activated -= value; }
        }

        protected virtual event EventHandler Deactivated
        {
            add { m_Deactivated += value; }
            remove { m_Deactivated -= value; }
        }

        protected virtual event EventHandler Opened
        {
            add { m_Opened += value; }
            remove { m_Opened -= value; }
        }

        protected virtual event EventHandler Closed
        {
            add { m_Closed += value; }
            remove { m_Closed -= value; }
        }

        #endregion

        #region overridable event triggers

        protected virtual void FireOpened()
        {
            // The same shutdown check guards all four Fire methods; while
            // PeldevioApplication.IsShuttingDown is true the event is silently dropped.
            if (PeldevioApplication.IsShuttingDown)
            {
                return;
            }

            if (m_Opened != null)
            {
                m_Opened(this, EventArgs.Empty);
            }
        }

        protected virtual void FireClosed()
        {
            if (PeldevioApplication.IsShuttingDown)
            {
                return;
            }

            if (m_Closed != null)
            {
                m_Closed(this, EventArgs.Empty);
            }
        }

        protected virtual void FireActivated()
        {
            if (PeldevioApplication.IsShuttingDown)
            {
                return;
            }

            if (m_Activated != null)
            {
                m_Activated(this, EventArgs.Empty);
            }
        }

        protected virtual void FireDeactivate()
        {
            if (PeldevioApplication.IsShuttingDown)
            {
                return;
            }

            if (m_Deactivated != null)
            {
                m_Deactivated(this, EventArgs.Empty);
            }
        }

        #endregion

        #region IWindow explicit implementation

        /// <summary>
        /// DebuggerStepThrough on these forwarders makes the debugger step over them into the
        /// protected members they call.
        /// </summary>
        [DebuggerStepThrough]
        void IWindow.Show()
        {
            Show();
        }

        [DebuggerStepThrough]
        void IWindow.Hide()
        {
            Hide();
        }

        [DebuggerStepThrough]
        void IWindow.Close()
        {
            Close();
        }

        [DebuggerStepThrough]
        void IWindow.Unload()
        {
            Unload();
        }

        /// <summary>
        /// Title round-trips through the virtual property, so a subclass override of Title applies
        /// to IWindow callers too.
        /// </summary>
        string IWindow.Title
        {
            [DebuggerStepThrough]
            get { return Title; }
            [DebuggerStepThrough]
            set { Title = value; }
        }

        bool IWindow.IsActiveWindow
        {
            [DebuggerStepThrough]
            get { return IsActiveWindow; }
        }

        bool IWindow.IsCreated
        {
            [DebuggerStepThrough]
            get { return IsCreated; }
        }

        bool IWindow.Visible
        {
            [DebuggerStepThrough]
            get { return Visible; }
        }

        bool IWindow.Enabled
        {
            [DebuggerStepThrough]
            get { return Enabled; }
            [DebuggerStepThrough]
            set { Enabled = value; }
        }

        event EventHandler IWindow.Activated
        {
            [DebuggerStepThrough]
            add { Activated += value; }
            [DebuggerStepThrough]
            remove { Activated -= value; }
        }

        event EventHandler IWindow.Deactivated
        {
            [DebuggerStepThrough]
            add { Deactivated += value; }
            [DebuggerStepThrough]
            remove { Deactivated -= value; }
        }

        event EventHandler IWindow.Opened
        {
            [DebuggerStepThrough]
            add { Opened += value; }
            [DebuggerStepThrough]
            remove { Opened -= value; }
        }

        event EventHandler IWindow.Closed
        {
            [DebuggerStepThrough]
            add { Closed += value; }
            [DebuggerStepThrough]
            remove { Closed -= value; }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The only public disposal path; it always passes true, so Dispose(bool) never receives
        /// false from here.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
