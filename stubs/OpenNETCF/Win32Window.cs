// Stand-in for OpenNETCF.Win32.Win32Window: window queries of this process, answered from the open Windows Forms forms.
using System;
using System.Windows.Forms;

namespace OpenNETCF.Win32
{
    public class Win32Window
    {
        /// <summary>The handle of the active window of this application, or zero.</summary>
        public static IntPtr GetActiveWindow()
        {
            var form = Form.ActiveForm;
            return form == null ? IntPtr.Zero : form.Handle;
        }

        /// <summary>The handle of the window that has captured the mouse, or zero.</summary>
        public static IntPtr GetCapture()
        {
            foreach (Form form in Application.OpenForms)
            {
                var captured = FindCapture(form);
                if (captured != null)
                {
                    return captured.Handle;
                }
            }

            return IntPtr.Zero;
        }

        private static Control FindCapture(Control control)
        {
            if (control.Capture)
            {
                return control;
            }

            foreach (Control child in control.Controls)
            {
                var captured = FindCapture(child);
                if (captured != null)
                {
                    return captured;
                }
            }

            return null;
        }
    }
}
