// Stand-in for OpenNETCF.Windows.Forms.NativeWindow: a subclassed window whose procedure gets Compact Framework messages; on the desktop it rides on the Windows Forms NativeWindow.
namespace OpenNETCF.Windows.Forms
{
    public class NativeWindow : System.Windows.Forms.NativeWindow
    {
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            Microsoft.WindowsCE.Forms.Message message = m;
            WndProc(ref message);
            m.Result = message.Result;
        }

        /// <summary>Handles a message; the base passes it on to the window's former procedure.</summary>
        protected virtual void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
        {
            System.Windows.Forms.Message message = m;
            base.WndProc(ref message);
            m.Result = message.Result;
        }
    }
}
