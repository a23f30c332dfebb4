// Stand-in for OpenNETCF.Windows.Forms.TextBox2: a text box whose window procedure gets Compact Framework messages; on the desktop it rides on the Windows Forms TextBox.
namespace OpenNETCF.Windows.Forms
{
    public class TextBox2 : System.Windows.Forms.TextBox
    {
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            Microsoft.WindowsCE.Forms.Message message = m;
            WndProc(ref message);
            m.Result = message.Result;
        }

        /// <summary>Handles a message; the base gives it to the text box.</summary>
        protected virtual void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
        {
            System.Windows.Forms.Message message = m;
            base.WndProc(ref message);
            m.Result = message.Result;
        }
    }
}
