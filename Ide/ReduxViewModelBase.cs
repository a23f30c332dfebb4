/*
 * Base for view models tied to the shared TransferStore, which the constructor gets from the
 * service locator and passes to the Redux-aware base.
 */
using System.ComponentModel;

internal abstract class ReduxViewModelBase<T> : ReduiX.ReduxAwareObject<T>, ContentViewModel, INotifyPropertyChanged where T : new()
{
    protected ReduxViewModelBase() : base(ServiceLocator.GetService<TransferStore>())
    {
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The property name is not filled in automatically here, so callers must pass it.
    /// </summary>
    public virtual void RaisePropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler handler = PropertyChanged;
        if (handler != null)
        {
            handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
