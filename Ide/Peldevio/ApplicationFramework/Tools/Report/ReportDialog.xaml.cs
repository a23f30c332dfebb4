using System.Windows;
using System.Windows.Forms.Integration;
using Peldevio.ApplicationFramework.Common.Dialogs;

namespace Peldevio.ApplicationFramework.Tools.Report
{
    /// <summary>
    /// Interaction logic for ReportDialog.xaml
    /// </summary>
    public partial class ReportDialog : DialogWindow
    {       
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportDialog"/> class.
        /// </summary>
        public ReportDialog()
        {
            InitializeComponent();
            // Makes the main window the owner of this dialog, so the dialog stays above it.
            this.MakeMainWindowOwner();
            // Lets keyboard input reach this WPF window when it is shown modelessly from a Windows
            // Forms host.
            ElementHost.EnableModelessKeyboardInterop(this);
        }
    }
}
