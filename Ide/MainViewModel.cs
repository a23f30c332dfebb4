/*
 * Holds the main window's close command and two static events. Closing dismisses an open dialog
 * first, and only raises CloseWindowRequestedEvent when no dialog is open. InitializeCloseWindow
 * must run before CloseWindow or CloseAction is used.
 */
using System;
using System.Windows.Input;
using TransferGUI.Utilities;
using TransferGUI.ViewModels.Controls;
using TransferGUI.ViewModels.Pages;

internal class MainViewModel
{
    public DialogContainer DialogContainer { get; } = ServiceLocator.GetService<DialogContainer>();

    public MainViewModel()
    {
    }

    public void InitializeCloseWindow(Action closeAction)
    {
        CloseAction = closeAction;
        // The predicate always returns true, so the command is never disabled. CloseAction is
        // static, so every reader sees the action from the latest call.
        CloseWindow = new RelayCommand(CloseWindowCommandEvent, _ => true);
    }

    private void CloseWindowCommandEvent(object _)
    {
        if (DialogContainer.CurrentDialog != null)
        {
            DialogContainer.CloseDialog();
        }
        else
        {
            CloseWindowRequestedEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    internal static event EventHandler MainWindowClosedEvent;

    internal void RaiseMainWindowClosed(object sender, EventArgs args)
    {
        // Copying the static delegate to a local keeps the null check and the call on the same
        // delegate, even if a subscriber detaches in between.
        EventHandler handler = MainWindowClosedEvent;
        if (handler == null) return;
        handler(sender, args);
    }

    internal static event EventHandler CloseWindowRequestedEvent;
    internal static Action CloseAction { get; private set; }

    public ICommand CloseWindow { get; private set; }
    public ContentViewModel MainContent { get; set; }
}
