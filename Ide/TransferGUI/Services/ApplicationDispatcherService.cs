/*
 * Runs an action synchronously on the WPF dispatcher at background priority, and does nothing
 * without an application or dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace TransferGUI.Services
{
    public class ApplicationDispatcherService
    {
        public void Invoke(Action action)
        {
            Application.Current?.Dispatcher?.Invoke(action, DispatcherPriority.Background);
        }
    }
}
