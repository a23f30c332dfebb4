using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Help
{
    /// <summary>
    /// Opens help: a page or file in the program the system gives it, or an HTML help file in the
    /// help viewer hosted by a hidden form (so that F1 keeps working while it is open).
    /// </summary>
    public class HelpLauncher
    {
        private Form hostingHelpForm;

        /// <summary>
        /// The hidden form the help viewer belongs to; made on first use and again after it closes.
        /// </summary>
        protected Form HostingHelpForm
        {
            get
            {
                if (hostingHelpForm == null || hostingHelpForm.IsDisposed)
                {
                    hostingHelpForm = new Form { ShowInTaskbar = false, WindowState = FormWindowState.Minimized, Opacity = 0 };
                }

                return hostingHelpForm;
            }
        }

        /// <summary>
        /// Opens a help page (an address or a file) with the program the system gives it.
        /// </summary>
        public void LaunchHelp(string helpUrl)
        {
            if (string.IsNullOrEmpty(helpUrl))
            {
                return;
            }

            Process.Start(new ProcessStartInfo(helpUrl) { UseShellExecute = true });
        }

        /// <summary>
        /// When the help viewer's form closes, it is let go; the next launch makes a new one.
        /// </summary>
        protected void OnHelpFormClosed(object sender, FormClosedEventArgs e)
        {
            var form = (Form)sender;
            form.FormClosed -= OnHelpFormClosed;
            if (ReferenceEquals(form, hostingHelpForm))
            {
                hostingHelpForm = null;
            }

            form.Dispose();
        }
    }
}
