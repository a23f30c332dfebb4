using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// A wrapper class needed for various WPF to WinForms dialog interop
    /// </summary>
    public class WindowFormWrapper : Form, IWin32Window
    {
        /// <summary>
        /// Holds the handle as given; it is never checked or released.
        /// </summary>
        private readonly IntPtr handle;
        public WindowFormWrapper(IntPtr handle)
        {
            this.handle = handle;
        }

        /// <summary>
        /// Because the class lists IWin32Window again, callers using that interface get the wrapped
        /// handle, not the form's own.
        /// </summary>
        public new IntPtr Handle
        {
            get{return handle;}
        }

    }
}
