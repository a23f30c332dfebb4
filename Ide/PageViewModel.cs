/*
 * Base for dialog page view models. Each page gets a Dispatch wrapper around the TransferStore
 * dispatcher and a close command that clears the shared DialogContainer unless a subclass replaces
 * it.
 */
using ReduiX;
using System.Windows.Input;
using TransferGUI.ViewModels.Pages;

internal abstract class PageViewModel : ObservableBase
{
    protected readonly Dispatch Dispatch;

    protected PageViewModel()
    {
        Dispatch = new Dispatch(ServiceLocator.GetService<TransferStore>().Dispatch);
    }

    private ICommand m_CloseButton = new RelayCommand(_ => ServiceLocator.GetService<DialogContainer>().ClearDialog(), null);
    public virtual ICommand CloseButton
    {
        get => m_CloseButton;
        set
        {
            // Assigning the same command again raises no change notification.
            if (Equals(m_CloseButton, value)) return;

            m_CloseButton = value;
            RaisePropertyChanged("CloseButton");
        }
    }

    /// <summary>
    /// Called on a dialog as it is closed, before it is dropped.
    /// </summary>
    public virtual void Destroy()
    {
    }
}
