/*
 * Tracks named progress tasks. BeginTask returns a new task with optional abort, cancel and busy
 * indicator settings, and EndTask ends one by name. Events report task changes and the closing of
 * the progress display.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IInformationProgressService
    {
        IProgressTask BeginTask(string name, bool canAbort = false, System.Windows.FrameworkElement busyIndicator = null, bool isCancelable = true);
        void EndTask(string name);
        IProgressTask CurrentTask { get; }
        int TaskCount { get; }
        bool SupressProgressBar { get; set; }
        event System.EventHandler ProgressClosed;
        event System.EventHandler ProgressTaskChanged;
    }
}
