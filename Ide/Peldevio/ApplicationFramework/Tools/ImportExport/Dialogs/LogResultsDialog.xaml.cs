/*
 * Dialog that lists log entries, binding to a view model built from the array it receives.
 */
namespace Peldevio.ApplicationFramework.Tools.ImportExport.Dialogs
{
    using System.Windows;

    public partial class LogResultsDialog
    {
        public LogResultsDialog(LogItem[] messages)
        {
            InitializeComponent();
            DataContext = new LogResultsViewModel(messages);
        }
    }
}
