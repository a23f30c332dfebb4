namespace Peldevio.ApplicationFramework.Controls.Controls
{
    using System;
    using OpenNETCF.Windows.Forms;
    using Microsoft.WindowsCE.Forms;


    /// <summary>
    /// <see cref="NativeWindow"/> that can detect sent messages.
    /// </summary>
    public class WindowDispatcher : NativeWindow
    {
        // this ID is not defined in OpenNETCF assembly 
        private const int WM_CLOSE = 0x0010;

        #region Events

        /// <summary>
        /// Occures when window close event is called.
        /// </summary>
        public event EventHandler Close;

        #endregion

        #region Constructors

        /// <summary>
        /// Default ctor.
        /// </summary>
        public WindowDispatcher()
        {
        }

        /// <summary>
        /// Ctor with handle.
        /// </summary>
        /// <param name="handle"></param>
        public WindowDispatcher(IntPtr handle)
        {
            // Subclasses the existing native window so its messages pass through WndProc before
            // the default handling.
            AssignHandle(handle);
        }

        #endregion

        #region Methods

        /// <exclude/>
        protected override void WndProc(ref Message m)
        {
            // Only WM_CLOSE is acted on; every other message goes straight to the base handler.
            switch (m.Msg)
            {
                case WM_CLOSE:
                    FireClose();
                    break;
            }
            // The base handler runs after Close is raised, so subscribers see the request before
            // the window processes it.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Fires Close event.
        /// </summary>
        protected virtual void FireClose()
        {
            // With no subscribers the event is null, and invoking it would throw.
            if (Close == null)
            {
                return;
            }

            Close(this, new EventArgs());
        }

        #endregion
    }
}
