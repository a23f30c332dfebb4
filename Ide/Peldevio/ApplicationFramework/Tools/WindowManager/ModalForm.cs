/*
 * Modal WinForms form that validates its direct UserControl children before closing and, once the
 * close goes ahead, lets children that implement IFinalizeClosing finish their work.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    /// <summary>
    /// Modal Form
    /// </summary>
    public class ModalForm : Form
    {
        protected override void OnClosing(CancelEventArgs e)
        {
            foreach (Control childControl in this.Controls)
            {
                // Every UserControl is validated, even after one has failed, and any failure
                // cancels the close.
                if (childControl is UserControl userControl && userControl.ValidateChildren(ValidationConstraints.Visible) == false)
                {
                    e.Cancel = true;
                }
            }

            base.OnClosing(e);
            // FinalizeClose runs only if neither validation nor a Closing handler cancelled the
            // close.
            if (e.Cancel == false)
            {
                foreach (Control childControl in this.Controls)
                {
                    if (childControl is IFinalizeClosing finalizeClosing)
                    {
                        finalizeClosing.FinalizeClose();
                    }
                }
            }
        }
    }
}
