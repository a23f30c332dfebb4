// Stand-in for Microsoft.WindowsCE.Forms.MessageWindow: sends a message to a window of this process, on the desktop through the window procedure of its Windows Forms control.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class MessageWindow
    {
        private static readonly MethodInfo ControlWndProc =
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { typeof(System.Windows.Forms.Message).MakeByRefType() }, null);

        /// <summary>
        /// Sends the message to the window it names and waits until it has been handled; the answer is left in
        /// <see cref="Message.Result"/>. A handle that belongs to no control of this process leaves the result 0.
        /// </summary>
        public static void SendMessage(ref Message m)
        {
            var control = Control.FromHandle(m.HWnd);
            if (control == null)
            {
                m.Result = IntPtr.Zero;
                return;
            }

            var args = new object[] { (System.Windows.Forms.Message)m };
            if (control.InvokeRequired)
            {
                control.Invoke(new Action(() => ControlWndProc.Invoke(control, args)));
            }
            else
            {
                ControlWndProc.Invoke(control, args);
            }

            m.Result = ((System.Windows.Forms.Message)args[0]).Result;
        }
    }
}
