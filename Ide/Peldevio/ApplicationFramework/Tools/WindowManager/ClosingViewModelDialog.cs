using System;
using System.ComponentModel;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    /// <summary>
    /// Shows a window as a dialog owned by the main window and closes it when its view model reports
    /// IsClosed (the About box and the version info box).
    /// </summary>
    internal static class ClosingViewModelDialog
    {
        internal static void Show(IWindowServiceIde windowService, Window window, INotifyPropertyChanged viewModel, Func<bool> isClosed)
        {
            PropertyChangedEventHandler onClosed = (sender, e) =>
            {
                if (e.PropertyName == "IsClosed" && isClosed())
                    window.Close();
            };
            viewModel.PropertyChanged += onClosed;
            windowService.SetOwner(window);
            window.ShowDialog();
            viewModel.PropertyChanged -= onClosed;
        }
    }
}
