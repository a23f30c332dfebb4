using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Windows.Controls
{
    /// <summary>
    /// The owner window of a modal dialog, given by its handle.
    /// </summary>
    public class MessageForm : IWin32Window
    {
        /// <summary>
        /// The handle of the owner window.
        /// </summary>
        public IntPtr Owner { get; set; }

        IntPtr IWin32Window.Handle
        {
            get { return Owner; }
        }
    }
}
