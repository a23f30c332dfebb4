// Stand-in for Microsoft.WindowsCE.Forms.Message: a window message as the Compact Framework hands it to filters and window procedures.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        public IntPtr HWnd { get; set; }

        public int Msg { get; set; }

        public IntPtr WParam { get; set; }

        public IntPtr LParam { get; set; }

        public IntPtr Result { get; set; }

        public static Message Create(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            return new Message { HWnd = hWnd, Msg = msg, WParam = wparam, LParam = lparam, Result = IntPtr.Zero };
        }

        /// <summary>The same message in the desktop Windows Forms form.</summary>
        public static implicit operator System.Windows.Forms.Message(Message m)
        {
            var message = System.Windows.Forms.Message.Create(m.HWnd, m.Msg, m.WParam, m.LParam);
            message.Result = m.Result;
            return message;
        }

        public static implicit operator Message(System.Windows.Forms.Message m)
        {
            return new Message { HWnd = m.HWnd, Msg = m.Msg, WParam = m.WParam, LParam = m.LParam, Result = m.Result };
        }

        public override string ToString()
        {
            return string.Format("msg=0x{0:x} hwnd=0x{1:x} wparam=0x{2:x} lparam=0x{3:x} result=0x{4:x}",
                Msg, (long)HWnd, (long)WParam, (long)LParam, (long)Result);
        }
    }
}
