using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Exposes a WPF window as Win32 window
    /// </summary>
    public sealed class WinFormsInWpfHost : IWin32Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependencyObject">One of the window Framework's dependency objects</param>
        public WinFormsInWpfHost(DependencyObject dependencyObject)
        {
            // If the dependency object is not inside a window, GetWindow returns null and the
            // interop helper below is handed a null window.
            Window window = Window.GetWindow(dependencyObject);
            // The handle is read only once, here. A window that has not been shown yet has no
            // HWND, so the handle stays zero and does not change later.
            this.Handle = new WindowInteropHelper(window).Handle;
        }

        /// <summary>
        /// Represents the window's handle
        /// </summary>
        public IntPtr Handle { get; private set; }

        /// <summary>
        /// The explicit interface member forwards to the public property, so both always report the
        /// same handle.
        /// </summary>
        IntPtr IWin32Window.Handle
        {
            get
            {
                return this.Handle;
            }
        }
    }

    /// <summary>
    /// A simple IWin32Window wrapper class. Essentially just wraps a
    /// existing window handle.
    /// </summary>
    public class Win32WindowWrapper : IWin32Window
    {
        /// <summary>
        /// Stays zero when the parameterless constructor is used, and the setter is private, so the
        /// handle cannot be assigned afterwards.
        /// </summary>
        private IntPtr _hwnd;

        /// <summary>
        /// Constructs a new wrapper without a window handle.
        /// </summary>
        public Win32WindowWrapper()
        {
        }

        /// <summary>
        /// Constructs a new NativeWindow wrapper around the specified
        /// handle.
        /// </summary>
        /// <param name="windowHandle">The handle to the window to wrap.</param>
        public Win32WindowWrapper(IntPtr windowHandle)
        {
            this.Handle = windowHandle;
        }

        /// <summary>
        /// Gets the handle to this window.
        /// </summary>
        public virtual IntPtr Handle
        {
            get { return this._hwnd; }
            private set { this._hwnd = value; }
        }

        IntPtr IWin32Window.Handle
        {
            get
            {
                return this.Handle;
            }
        }
    }
}
