/*
 * Dialog window bound to an ExportGapViewModel; the Export button confirms the dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Report
{
    public partial class ExportGapWindow
    {
        public ExportGapWindow()
        {
            InitializeComponent();
        }

        public ExportGapWindow(ExportGapViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }

        private void ExportBtn_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, and ShowDialog then
            // returns true to its caller.
            DialogResult = true;
        }
    }
}
